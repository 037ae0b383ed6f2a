/*
 * The floating entry of the timed IAP offer on the home page and the game HUD. Checkstatus shows
 * it with the time left while the offer runs (IapStrategy's end time) and hides it otherwise; the
 * countdown then updates every frame, and the entry hides itself when the offer ends or when
 * HIDE_FLOAT_IAP_GUIDE is dispatched. A click opens the offer dialog again.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatIAPGuideButton : MonoBehaviour
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private Text timeText;

    [SerializeField]
    private Scences scene = Scences.Home;

    private void Awake()
    {
        button.onClick.AddListener(OnClicked);
        Reg.EventDispatcher.AddEventListener(AppEventType.HIDE_FLOAT_IAP_GUIDE, "OnHideFloatIAPGuide", this);
    }

    private void OnDestroy()
    {
        button.onClick.RemoveListener(OnClicked);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.HIDE_FLOAT_IAP_GUIDE, "OnHideFloatIAPGuide", this);
    }

    public void Checkstatus()
    {
        if (IapStrategy.IsInIAPGuideShowTime())
        {
            gameObject.SetActive(true);
            timeText.text = IapStrategy.GetIAPGuideTimeLeft();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        Checkstatus();
    }

    private void OnHideFloatIAPGuide(AppEvent evt)
    {
        gameObject.SetActive(false);
    }

    private void OnClicked()
    {
        SoundHelper.Button();
        PayableUnit unit = TestHelper.GetIAPGuidePayableUnit();
        if (unit == null)
        {
            return;
        }
        DialogManager.ShowDialog(DialogType.IAPGuideDialogNew, new IAPGuideDialogNewContext(scene, unit), DialogShowOption.STACK);
    }
}

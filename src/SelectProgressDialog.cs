/*
 * Lets the player choose between cloud and local progress. The context brings the server's level,
 * diamonds and bomb count plus two callbacks. Initialize shows these beside the local values from
 * GameData and CurrencyManager, and preselects local when the local level is higher, cloud
 * otherwise. The local and cloud buttons only switch isCloud and the two selection marks. The
 * select button closes the dialog, runs the matching callback and reports the choice, and showing
 * and disposing are reported through Reg.PlatformAPI too.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectProgressDialogContext : DialogContext
{
    public int currentLevel;
    public int diamonds;
    public int bombCount;
    public System.Action cloudCallback;
    public System.Action localCallback;
    public SelectProgressDialogContext(int _currentLevel, int _diamonds, int _bombCount, System.Action cloudAction, System.Action localAction) :base((MessageTracking)null)
    {
        currentLevel = _currentLevel;
        diamonds = _diamonds;
        bombCount = _bombCount;
        cloudCallback = cloudAction;
        localCallback = localAction;
    }
}
[RequireComponent(typeof(SpringAction))]
public class SelectProgressDialog : DialogBase<SelectProgressDialogContext>
{
    [SerializeField]
    private Button localButton;
    [SerializeField]
    private Button cloudButton;
    [SerializeField]
    private Button selectButton;

    [SerializeField]
    private Text localLevelCount;
    [SerializeField]
    private Text localDiamondCount;
    [SerializeField]
    private Text localBombCount;

    [SerializeField]
    private Text serverLevelCount;
    [SerializeField]
    private Text serverDiamondCount;
    [SerializeField]
    private Text serverBombCount;

    [SerializeField]
    private Image cloudSelect;
    [SerializeField]
    private Image localSelect;

    /// <summary>
    /// True means cloud is the pending choice. Initialize always overwrites it through OnLocalClick
    /// or OnCloudClick.
    /// </summary>
    private bool isCloud = true;
    public override DialogType DialogType { get { return DialogType.SelectProgressDialog; } }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        // Logs the server values in the order bomb count, diamonds, level.
        Debug.LogWarning(string.Format( "{0}_{1}_{2}", dialogContext.bombCount, dialogContext.diamonds, dialogContext.currentLevel));
        AddButtonEvent();
        serverLevelCount.text = string.Format("Level {0}", dialogContext.currentLevel.ToString());
        serverDiamondCount.text = dialogContext.diamonds.ToString();
        serverBombCount.text = dialogContext.bombCount.ToString();
        
        localLevelCount.text = string.Format("Level {0}", GameData.CurrentLevel);
        localDiamondCount.text = CurrencyManager.DiamondCount.ToString();
        localBombCount.text = CurrencyManager.GetFreeBombCount().ToString();
        
        // Ties go to cloud. Local 10 against server 10 selects cloud, while local 11 against
        // server 10 selects local.
        if(GameData.CurrentLevel > dialogContext.currentLevel)
        {
            OnLocalClick();
        }
        else
        {
            OnCloudClick();
        }

        Reg.PlatformAPI.ReportEvent("syncProgress", "show", "");
    }

    public override void Dispose()
    {
        RemoveButtonEvent();
        Reg.PlatformAPI.ReportEvent("syncProgress", "close", "");
        base.Dispose();
    }

    void AddButtonEvent()
    {
        localButton.onClick.AddListener(OnLocalClick);
        cloudButton.onClick.AddListener(OnCloudClick);
        selectButton.onClick.AddListener(OnSelectClick);
    }

    void RemoveButtonEvent()
    {
        localButton.onClick.RemoveAllListeners();
        cloudButton.onClick.RemoveAllListeners();
        selectButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Acts on whichever side was last highlighted, not on the button pressed last.
    /// </summary>
    void OnSelectClick()
    {
        if (isCloud)
        {
            OnCloudSelect();
        }
        else
        {
            OnLocalSelect();
        }
    }

    void OnLocalClick()
    {
        isCloud = false;
        cloudSelect.gameObject.SetActive(false);
        localSelect.gameObject.SetActive(true);
    }

    void OnCloudClick()
    {
        isCloud = true;
        cloudSelect.gameObject.SetActive(true);
        localSelect.gameObject.SetActive(false);
    }

    void OnLocalSelect()
    {
        // Closes first, then runs the callback, then reports the event. The callback is invoked
        // directly, so the context must supply a non-null localCallback.
        Close();
        dialogContext.localCallback.Invoke();
        Reg.PlatformAPI.ReportEvent("syncProgress", "local", "");
    }

    void OnCloudSelect()
    {
        // Same order as the local path. The context must supply a non-null cloudCallback.
        Close();
        dialogContext.cloudCallback.Invoke();
        Reg.PlatformAPI.ReportEvent("syncProgress", "cloud", "");
    }
}

/*
 * Shows a reward mark on a letter tile and grants its reward when triggered. Activation flies a
 * particle from (-10, 0, 0) to the mark over 1.5 s, reveals the mark image when it lands, sets the
 * mark kind and arms the mark. ParentClickCallBack then gives a free bomb or opens the diamond
 * dialog, and does nothing until armed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LetterBoxMark : MonoBehaviour
{
    public enum EMark
    {
        Bomb = 0,
        Diamond,
    }

    [SerializeField] private Image markImage;
    [SerializeField] private Sprite bombMarkSprite;
    [SerializeField] private Sprite diamondMarkSprite;
    [SerializeField] private ParticleSystem particle;
    
    private EMark state;
    private bool active;
    private Sequence tweener;
    
    /// <summary>
    /// When set, key 1 arms a diamond mark and key 2 triggers the reward.
    /// </summary>
    public bool ControlTest;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1) && ControlTest)
        {
            Activation(EMark.Diamond);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2) && ControlTest)
        {
            ParentClickCallBack(true);
        }
    }

    void OnDestroy()
    {
        tweener.Kill();
    }

    public void Activation(EMark eMark)
    {
        particle.transform.position = new Vector3(-10, 0, 0);
        particle.gameObject.SetActive(true);
        // A running flight is killed first, so a repeated activation restarts from the start
        // point.
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
        tweener = DOTween.Sequence();
        
        tweener.Append(particle.transform.DOPath( 
            new[]{new Vector3(-10,0,0), transform.position}, 1.50f));

        tweener.OnComplete(() =>
        {
            particle.Stop();
            markImage.gameObject.SetActive(true);
        });
        
        particle.Play();
        
        // State and active are set at once, before the flight ends, so the reward can be claimed
        // while the particle is still moving.
        state = eMark;
        ShowMark(state);
        active = true;
    }

    public void ParentClickCallBack(bool call)
    {
        if (!active)
        {
            return;
        }

        switch (state)
        {
            case EMark.Bomb:
                CurrencyManager.AddFreeBomb(1);
                break;

            case EMark.Diamond:
                DialogManager.ShowDialog(DialogType.AddDiamondsAnimate_2,
                    new AddDiamondsDialogContext(1, transform.position), DialogShowOption.STACK);
                FirebaseAnalyticsUtil.SendEvent("reward_Letters",Story.stickman.ToString());
                Reg.PlatformAPI.ReportEvent("bomb_test", "reward_Letters", GameData.GetLevelName(GameData.CurrentLevel));
                break; 
        }
    }

    private void ShowMark(EMark? eMark = null)
    {
        // With no argument the stored state is used; an explicit kind overrides it for this call
        // only.
        var state = eMark ?? this.state;
        switch (state)
        {
            case EMark.Bomb:
                markImage.sprite = bombMarkSprite;
                break;

            case EMark.Diamond:
                markImage.sprite = diamondMarkSprite;
                break;
        }
    }
}

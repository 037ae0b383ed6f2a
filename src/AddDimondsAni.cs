/*
 * Spawns copies of a diamond image, spreads them out to random nearby points, then flies each one
 * to the currency counter and fades it out. The first coin to arrive credits the whole diamond
 * amount, and later coins find nothing left to credit. A light image flashes at each arrival point
 * unless it is already bright. The callback passed to Creat runs as soon as the coins are spawned,
 * not when they arrive.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AddDimondsAni : MonoBehaviour
{
    [SerializeField]
    Image coinPre;

    [Tooltip("自转用时")][Range(0, 1)][SerializeField]
    float rotateDuration = 1;

    [Tooltip("初始化用时")][Range(0, 5)][SerializeField]
    float initDuration = 1;



    [Tooltip("移动用时")][Range(0, 5)][SerializeField]
    float moveDuration = 1;

    [SerializeField]
    [Range(0, 200)]
    float InitRadius;

    [SerializeField]
    int InitCount = 10;

    /// <summary>
    /// The amount still to be credited; AddDiamond sets it to 0 after paying it out.
    /// </summary>
    int willAddDiamonds;

    [SerializeField]
    Image light;

    public void Creat(int Count, TweenCallback callback, int showcount = -1)
    {
        willAddDiamonds = Count;

        // A count below 1 returns before any coins are spawned, so the callback is not invoked in
        // that case.
        if (Count < 1)
        {
            return;
        }

        // By default three icons are shown per diamond, up to 30. For example, 4 diamonds give 12
        // icons and 20 diamonds give 60, which is capped to 30.
        showcount = showcount == -1 ? Count * 3 : showcount;

        showcount = Mathf.Min(showcount, 30);

        for (int i = 0; i < showcount; i++)
        {
            Image coin = Instantiate(coinPre, transform);
            coin.gameObject.SetActive(true);


            // Because InitCount appears in both the multiplication and the division, this reduces
            // to initDuration.
            float delayTime = initDuration * InitCount / InitCount > initDuration ? initDuration : initDuration * InitCount / InitCount;
            coin.transform.DOLocalMove(RandomInitPos(showcount), delayTime).SetDelay(Random.Range(0, 0.3f)).OnComplete(() =>
            {
                // Moving the coin to the parent object lets it keep flying toward the counter.
                coin.transform.SetParent(transform.parent);
                coin.transform.DOMove(CoinCanvas.GetCoinPosition(), moveDuration).OnComplete(() =>
                {
                    AddDiamond();

                    //等下一个动画稳定 延时销毁
                    coin.DOFade(0, 0.1f);
                    Object.Destroy(coin.gameObject, 0.1f);
                    InitLight(coin.transform.position);
                });
            });
        }
        if (callback != null)
        {
            callback();
        }
    }


    Vector3 RandomInitPos(int count)
    {
        // The spread grows with the icon count up to InitRadius. For example, with 5 icons,
        // InitCount 10 and InitRadius 100, the radius is 50.
        float radius = InitRadius * count / InitCount;

        radius = radius > InitRadius ? InitRadius : radius;

        return new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), 0);
    }

    public void AddDiamond()
    {
        // Pays the stored amount once and zeroes it first, so calls from every arriving coin and
        // from the dialog's WillClose credit the diamonds only once.
        if (willAddDiamonds != 0)
        {
            int amount = willAddDiamonds;
            willAddDiamonds = 0;
            CurrencyManager.AddDiamond(amount);
        }
    }

    void InitLight(Vector3 pos)
    {
        //没有配置light脚本
        if (light == null)
            return;
        //播放点太重合，无需继续播放动画
        if (light.color.a > 0.5f)
            return;
        light.transform.position = pos;
        // The light starts fully transparent, fades in over 0.3 s, then fades out over 1 s.
        UnityUtil.SetAlpha(light, 0);
        light.DOFade(1, 0.3f).OnComplete(() => { light.DOFade(0, 1); });
    }
}

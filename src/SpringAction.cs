/*
 * Wraps a Spring in a MonoBehaviour. Awake builds the spring from the serialized tension and
 * friction and registers this object as its listener. FixedUpdate then advances the spring each
 * physics step. The spring reports changes through the SpringListener methods, and each one
 * forwards to the matching public delegate, so other code can subscribe without implementing the
 * interface. The setters and the SetAtRest calls pass straight through to the same spring, so they
 * work only after Awake has created it. OnDestroy detaches the listeners and clears the delegates.
 */
using UnityEngine;

/// <summary>
/// Interface SpringAction exposes the public api for spring.通用的弹簧类
/// </summary>
public class SpringAction : MonoBehaviour, SpringListener
{
    /// <summary>
    /// Tension and friction are kept on the Origami scale and converted in Awake and
    /// SetSpringConfig. The defaults 42 and 3 become a tension of (42 - 30) * 3.62 + 194 = 237.44
    /// and a friction of (3 - 8) * 3 + 25 = 10.
    /// </summary>
    [SerializeField]
    protected float tension = 42;//拉力系数
    [SerializeField]
    protected float friction = 3;//摩擦力系数

    /// <summary>
    /// 当弹簧状态发生变化时，会回调该方法
    /// </summary>
    public System.Action<Spring> OnUpdate;
    /// <summary>
    /// 当弹簧状态进入静止时，会回调该方法
    /// </summary>
    public System.Action<Spring> OnAtRest;
    /// <summary>
    /// 当弹簧由静止状态变为运动状态时，会回调该方法
    /// </summary>
    public System.Action<Spring> OnActivate;
    /// <summary>
    /// 当弹簧的终点值发生改变时，会回调该方法
    /// </summary>
    public System.Action<Spring> OnEndStateChange;

    // An instance of the spring class, this is the worker bee, it does all the work!
    //弹簧物理计算类，完成物理计算和弹簧状态同步
    private Spring spring;

    // Unity lifecylce methods !
    private void Awake()
    {
        //创建弹簧
        spring = new Spring(SpringConfig.FromOrigamiTensionAndFriction(tension, friction));
        //弹簧状态监听代理类为this
        spring.AddListener(this);
    }

    //销毁时置空，以免内部读取值时出错
    private void OnDestroy()
    {
        // Both the spring's listeners and the delegates are cleared, so a later Advance on the
        // spring reaches no handler of the destroyed object.
        spring.RemoveAllListeners();
        OnUpdate = null;
        OnAtRest = null;
        OnActivate = null;
        OnEndStateChange = null;
    }

    // Public api
    // ----------
    // Unlike a typical physics simulator, you define the tension and 
    // friction the spring has. These are called:
    // 
    // k - Tension - (represents the spring constant)
    // b - Friction -  (represents the coefficient of friction)
    // m - Mass - that is assumed to be set to 1
    //
    // Most springs are dealing with the tension parameter. Imagine
    // a mass on a slipper spring that when pulled tighter makes the
    // system oscillate (or bounce if you prefer) faster. Increasing
    // the amount of friction slows the oscillation down. Increasing
    // the mass in a low friction environment will also slow the 
    // oscillation down, making it take longer for the system to
    // reach rest.
    //
    // Naturally, one might think it easier to reason about tension and
    // friction given a defined mass. However, tension and friction are
    // a lot easier to reason about given a goal of creating visually 
    // pleasing spring based effects. Resist the urge to think in terms
    // of mass when creating spring based animations in user interfaces.
    //
    // In Kwaak, the friction value that is passed in is considered the
    // reciprocal of the friction value. This is a magic numbers transform
    // that was originally performed by the simulator that Origami.design
    // ships with.
    //
    /// <summary>
    /// Allows you to update the underlying spring configuration.
    /// Note that if you want a different spring configuration
    /// for each instance of your spring class in code then you
    /// want to configure an instance of the SpringConfig class
    /// and then set that instance on the Spring class. This
    /// will result in a separate internal spring instance for
    /// each instance of your class.
    /// </summary>
    /// <param name="tension">Tension.拉力：值越高，物体向目标振动的幅度越大</param>
    /// <param name="friction">Friction.摩擦力：值越高，振动之间的距离越小</param>
    public void SetSpringConfig(float tension, float friction)
    {
        // The fields are updated as well, so they match the configuration the spring now uses.
        this.tension = tension;
        this.friction = friction;
        // A new SpringConfig object is built on every call, so instances never share one
        // configuration through this method.
        spring.SetSpringConfig(SpringConfig.FromOrigamiTensionAndFriction(tension, friction));
    }

    /// <summary>
    /// Sets the spring to a new starting and ending points. By default
    /// this will also set the spring at rest as well. If you do not 
    /// want the spring to be set at rest then pass in false as the 
    /// third parameter.
    /// <param name="currentValue">Current value.起点DataPoint（用于绘制Handler）</param>
    /// <param name="endValue">End value.终点Destination</param>
    /// <param name="setAtRest">If set to <c>true</c> set at rest.默认为true,若为false，则物体会无限运动</param>
    /// </summary>
    public void SetCurrentAndEndValue(float currentValue, float endValue, bool setAtRest = true)
    {
        spring.SetCurrentAndEndValue(currentValue, endValue, setAtRest);
    }

    /// <summary>
    /// Sets the target spring to rest immediately. 
    /// This will mean listeners will not receive an event update. 
    /// The spring will remain rooted at its current value.
    /// </summary>
    public void SetAtRest()
    {
        spring.SetAtRest();
    }

    /// <summary>
    /// Sets the target spring to rest immediately after notifying
    /// listeners of an update. This sets the current value to be
    /// equal to the end value of the spring.
    /// </summary>
    public void SetAtRestToEnd()
    {
        spring.SetAtRestToEnd();
    }

    // Fixed step update loop for the spring binding gives a nice
    // level of precision to the oscillations thus halving 
    // updates up to rest.
    protected virtual void FixedUpdate()
    {
        // Inside FixedUpdate, Unity returns the fixed timestep from Time.deltaTime, so the spring
        // advances by the same step on each call whatever the frame rate.
        spring.Advance(Time.deltaTime);
    }

    //弹簧状态发生变化时回调
    public virtual void OnSpringUpdate(Spring spring)
    {
        // Each listener method only forwards to its delegate, and the null-conditional call skips
        // events nobody has subscribed to. A subclass can override a method to react before
        // forwarding, or instead of it.
        OnUpdate?.Invoke(spring);
    }

    //弹簧状态进入静止时回调
    public virtual void OnSpringAtRest(Spring spring)
    {
        OnAtRest?.Invoke(spring);
    }

    //弹簧开始移动时回调
    public virtual void OnSpringActivate(Spring spring)
    {
        OnActivate?.Invoke(spring);
    }

    //当弹簧终点发生偏移时回调
    public virtual void OnSpringEndStateChange(Spring spring)
    {
        OnEndStateChange?.Invoke(spring);
    }
}

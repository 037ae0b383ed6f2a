/*
 * A damped spring with unit mass, after the Origami/Rebound model: the value is pulled toward
 * the end value by tension * displacement and slowed by friction * velocity. Advance integrates it
 * with a fourth-order Runge-Kutta step at a fixed 1 ms step (time left over is carried to the
 * next call; one call covers at most 64 ms). The spring is at rest once both its speed and its
 * distance from the end value are within 0.005. Listeners hear when it leaves rest, after every
 * advance that moves it, when it comes to rest, and when its end value changes.
 */
using System.Collections.Generic;

public class Spring
{
    private const float SolverTimestep = 0.001f;
    private const float MaxDeltaTime = 0.064f;
    private const float RestSpeedThreshold = 0.005f;
    private const float RestDisplacementThreshold = 0.005f;

    private SpringConfig springConfig;
    private readonly List<SpringListener> listeners = new List<SpringListener>();

    private float currentValue;
    private float endValue;
    private float velocity;
    private float timeAccumulator;
    private bool wasAtRest = true;

    public Spring(SpringConfig springConfig)
    {
        this.springConfig = springConfig;
    }

    public void AddListener(SpringListener listener)
    {
        if (listener != null && !listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void RemoveAllListeners()
    {
        listeners.Clear();
    }

    public void SetSpringConfig(SpringConfig springConfig)
    {
        this.springConfig = springConfig;
    }

    /// <summary>
    /// Moves the spring to currentValue and aims it at endValue. With setAtRest the spring starts
    /// from a standstill there; without it, it keeps its velocity.
    /// </summary>
    public void SetCurrentAndEndValue(float currentValue, float endValue, bool setAtRest)
    {
        this.currentValue = currentValue;
        if (setAtRest)
        {
            velocity = 0f;
        }
        if (this.endValue != endValue)
        {
            this.endValue = endValue;
            foreach (SpringListener listener in listeners.ToArray())
            {
                listener.OnSpringEndStateChange(this);
            }
        }
    }

    /// <summary>
    /// Stops the spring where it is, without telling the listeners.
    /// </summary>
    public void SetAtRest()
    {
        endValue = currentValue;
        velocity = 0f;
        wasAtRest = true;
    }

    /// <summary>
    /// Jumps to the end value and stops there, after telling the listeners of the update.
    /// </summary>
    public void SetAtRestToEnd()
    {
        currentValue = endValue;
        velocity = 0f;
        foreach (SpringListener listener in listeners.ToArray())
        {
            listener.OnSpringUpdate(this);
        }
        wasAtRest = true;
    }

    public void Advance(float deltaTime)
    {
        bool isAtRest = IsAtRest();
        if (isAtRest && wasAtRest)
        {
            return;
        }

        timeAccumulator += deltaTime > MaxDeltaTime ? MaxDeltaTime : deltaTime;
        while (timeAccumulator >= SolverTimestep)
        {
            timeAccumulator -= SolverTimestep;
            Step(SolverTimestep);
        }

        isAtRest = IsAtRest();
        if (isAtRest)
        {
            currentValue = endValue;
            velocity = 0f;
            timeAccumulator = 0f;
        }

        SpringListener[] notified = listeners.ToArray();
        if (wasAtRest)
        {
            foreach (SpringListener listener in notified)
            {
                listener.OnSpringActivate(this);
            }
        }
        foreach (SpringListener listener in notified)
        {
            listener.OnSpringUpdate(this);
        }
        if (isAtRest)
        {
            foreach (SpringListener listener in notified)
            {
                listener.OnSpringAtRest(this);
            }
        }
        wasAtRest = isAtRest;
    }

    private bool IsAtRest()
    {
        float displacement = endValue - currentValue;
        return System.Math.Abs(velocity) <= RestSpeedThreshold
            && (System.Math.Abs(displacement) <= RestDisplacementThreshold || springConfig.tension == 0f);
    }

    private float Acceleration(float position, float speed)
    {
        return springConfig.tension * (endValue - position) - springConfig.friction * speed;
    }

    private void Step(float dt)
    {
        float x = currentValue;
        float v = velocity;

        float aVelocity = v;
        float aAcceleration = Acceleration(x, v);

        float bVelocity = v + aAcceleration * dt * 0.5f;
        float bAcceleration = Acceleration(x + aVelocity * dt * 0.5f, bVelocity);

        float cVelocity = v + bAcceleration * dt * 0.5f;
        float cAcceleration = Acceleration(x + bVelocity * dt * 0.5f, cVelocity);

        float dVelocity = v + cAcceleration * dt;
        float dAcceleration = Acceleration(x + cVelocity * dt, dVelocity);

        float dxdt = (aVelocity + 2f * (bVelocity + cVelocity) + dVelocity) / 6f;
        float dvdt = (aAcceleration + 2f * (bAcceleration + cAcceleration) + dAcceleration) / 6f;

        currentValue = x + dxdt * dt;
        velocity = v + dvdt * dt;
    }
}

/*
 * Turns the designer-friendly bounciness and speed of a spring into Origami tension and
 * friction. Speed is scaled onto a tension range of 0.5 to 200. Bounciness picks a friction
 * between the friction that just avoids bouncing at that tension (a fitted cubic per tension
 * range) and almost none, along a quadratic ease-out curve.
 */
public class BouncyConversion
{
    private readonly float bouncyTension;
    private readonly float bouncyFriction;

    public BouncyConversion(float speed, float bounciness)
    {
        float b = Normalize(bounciness / 1.7f, 0f, 20f);
        b = ProjectNormal(b, 0f, 0.8f);
        float s = Normalize(speed / 1.7f, 0f, 20f);
        bouncyTension = ProjectNormal(s, 0.5f, 200f);
        bouncyFriction = QuadraticOutInterpolation(b, NoBounceFriction(bouncyTension), 0.01f);
    }

    public float GetBouncyTension()
    {
        return bouncyTension;
    }

    public float GetBouncyFriction()
    {
        return bouncyFriction;
    }

    private static float Normalize(float value, float startValue, float endValue)
    {
        return (value - startValue) / (endValue - startValue);
    }

    private static float ProjectNormal(float n, float start, float end)
    {
        return start + (n * (end - start));
    }

    private static float LinearInterpolation(float t, float start, float end)
    {
        return t * end + (1f - t) * start;
    }

    private static float QuadraticOutInterpolation(float t, float start, float end)
    {
        return LinearInterpolation(2f * t - t * t, start, end);
    }

    private static float NoBounceFriction(float tension)
    {
        if (tension <= 18f)
        {
            return 0.0007f * tension * tension * tension - 0.031f * tension * tension + 0.64f * tension + 1.28f;
        }
        if (tension <= 44f)
        {
            return 0.000044f * tension * tension * tension - 0.006f * tension * tension + 0.36f * tension + 2f;
        }
        return 0.00000045f * tension * tension * tension - 0.000332f * tension * tension + 0.1078f * tension + 5.84f;
    }
}

/*
 * Holds the tension and friction a Spring runs with, already on the converted scale. The factory
 * methods take Origami-scale values and run them through OrigamiValueConverter.
 */
using System;
using UnityEngine;

/// <summary>
/// Class SpringConfig contains a tension and a friction for when
/// instancing a Spring to make the system physical.
/// </summary>
[Serializable]
public class SpringConfig
{
    /// <summary>
    /// The Origami values 40 and 7 convert to a tension of (40 - 30) * 3.62 + 194 = 230.2 and a
    /// friction of (7 - 8) * 3 + 25 = 22.
    /// </summary>
    public static readonly SpringConfig DEFAULT = SpringConfig.FromOrigamiTensionAndFriction(40f, 7f);
    //拉力，值越大速度越快
    public float tension;
    //摩擦力，值越小越震荡
    public float friction;

    public SpringConfig(float tension, float friction)
    {
        this.tension = tension;
        this.friction = friction;
    }

    public static SpringConfig FromOrigamiTensionAndFriction(
        float qcTension, float qcFriction)
    {
        return new SpringConfig(
            OrigamiValueConverter.GetTensionFromOrigamiValue(qcTension),
            OrigamiValueConverter.GetFrictionFromOrigamiValue(qcFriction)
        );
    }

    public static SpringConfig FromBouncinessAndSpeed(float bounciness, float speed)
    {
        // The bounciness and speed results are treated as Origami values, so they go through the
        // same conversion as direct input.
        BouncyConversion bouncyConversion = new BouncyConversion(speed, bounciness);
        return FromOrigamiTensionAndFriction(bouncyConversion.GetBouncyTension(), bouncyConversion.GetBouncyFriction());
    }
}

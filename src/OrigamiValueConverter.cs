/*
 * Converts tension and friction between the Origami scale and the scale the spring uses. Each
 * forward formula is linear and is undone by its reverse partner, and zero always maps to zero in
 * both directions.
 */
using UnityEngine;
/// <summary>
/// OrigamiValueConverter是Origami动效包UniTween的一个转换工具，
/// Origami是facebook开发团队为了和设计团队，产品团队互动，迅速搭建高质量原型所开发的一款方便团队实时讨论，
/// 修改的原型设计软件，能够进行复杂的设计和动画。
/// 
/// Origami最初名称是Atlas, 是供 Facebook 内部团队使用的软件，功能包括实时设计预览，快速调参等。
/// 
/// 自 v2.12 开始，Origami 就是一款免费软件，所有人都可以使用。
/// 
/// uniTween是用于unity的动效包，可以按使用者的动效制作流程开发。包括动效配置和转换为动效代码两部分。
/// 
/// </summary>
public class OrigamiValueConverter
{
    public static float GetTensionFromOrigamiValue(float oValue)
    {
        // An Origami tension of 40 gives (40 - 30) * 3.62 + 194 = 230.2, and
        // GetOrigamiValueFromTension(230.2) gives (230.2 - 194) / 3.62 + 30 = 40 back.
        return oValue == 0 ? 0 : ((oValue - 30) * 3.62f + 194);
    }

    public static float GetOrigamiValueFromTension(float tension)
    {
        return tension == 0 ? 0 : ((tension - 194) / 3.62f + 30);
    }

    public static float GetFrictionFromOrigamiValue(float oValue)
    {

        return oValue == 0 ? 0 : ((oValue - 8) * 3 + 25);
    }

    public static float GetOrigamiValueFromFriction(float friction)
    {
        return friction == 0 ? 0 : ((friction - 25) / 3 + 8);
    }
}

/*
 * Mirror circle colour switch: enabling the object hides every colour, and SwichMirrorColor shows
 * the entry indexed by the eMe value, so list order must follow that enum.
 */
using UnityEngine;
using Galnovo.Demo;
using Galnovo.Demo.StringExtensions;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Demo;

/// <summary>
/// 　サークルエフェクトの色指定スクリプト
/// </summary>
public class MirrorEffectColorController : EffectSwitchController
{
    

    void OnEnable()
    {
        ChangeActiveObject(effectObjectList, false);
    }

    public void SwichMirrorColor(Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe key)
    {
        Samurai.Debug.Log("◯鏡の色変化：".LimeGreen() + key);

        ChangeActiveObject(effectObjectList, false);

        if (effectObjectList[(int)key] != null)
            effectObjectList[(int)key].SetActive(true);
    }
}

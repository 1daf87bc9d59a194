/*
 * Cut 2 handlers that hand this component's inspector-set arrays to the matching methods on the
 * root script. The pairs cover the starting stone and effect by rarity, and the process
 * expectation effect and sound. They also cover the chance-up smoke, stone and sound, and the
 * onimusume effect and voice. The root script picks the element to use; this class only supplies
 * the arrays and logs labels. The Disable methods deactivate every object in one array.
 */
using Samurai.App.Demo;
using Samurai.App.Common;
using UnityEngine;
using Samurai;

namespace Galnovo.Demo.SceneWeaponGacha
{
    /// <summary>
    /// カット２.
    /// </summary>
    public class cCutMain2 : cCutAnimation
    {
        /// <summary>
        /// 開始鉱石.
        /// </summary>
        [SerializeField]
        private GameObject[] m_StoneVariation;

        /// <summary>
        /// 開始エフェクト.
        /// </summary>
        [SerializeField]
        private GameObject[] m_EffectStoneVariation;

        /// <summary>
        /// 期待度エフェクト差分.
        /// </summary>
        [SerializeField]
        private GameObject[] m_ProcessExpectantVariation;

        /// <summary>
        /// チャンスアップ時の煙エフェクト差分.
        /// </summary>
        [SerializeField]
        private GameObject[] m_EffectSmokeVariation;

        /// <summary>
        /// 鬼娘差分.
        /// </summary>
        [SerializeField]
        private GameObject[] m_OnimusumeVariation;

        /// <summary>
        /// 行程で鳴らすSE名.
        /// </summary>
        [SerializeField]
        private string[] m_ProcessExpectantSE;

        /// <summary>
        /// チャンスアップSEの名前.
        /// </summary>
        [SerializeField]
        private string[] m_ChanceUpSE;

        /// <summary>
        /// 鬼娘期待度にならせるボイス.
        /// </summary>
        [SerializeField]
        private string[] m_ProcessOnimusumeVoice;

        /// <summary>
        /// 【Cut2 開始】石変え制御.
        /// </summary>
        private void Cut2SwitchStartStone()
        {
            printf("【開始時鉱石変え制御】差分4つ");
            // 何色のレアリティかを取得して、3Dモデルを表示する.
            RootScript.Cut2SwitchAnimationByReality(m_StoneVariation);
        }

        /// <summary>
        /// 【Cut2 開始】エフェクト変え制御.
        /// </summary>
        private void Cut2SwitchStartEffect()
        {
            // Same rarity switch as the stone handler, applied to the effect array instead.
            printf("【「開始時」レアリティごとのエフェクト差分制御】差分4つ");
            // 何色のレアリティかを取得して、3Dモデルを表示する.
            RootScript.Cut2SwitchAnimationByReality(m_EffectStoneVariation);
        }


        /// <summary>
        /// 【Cut2】 期待度差分制御.
        /// </summary>
        private void Cut2SwitchProcessExpectant()
        {
            // The label names three variants where the others name four; the root method receives
            // whatever length the inspector gives m_ProcessExpectantVariation.
            printf("【行程期待度差分制御】差分3つ");
            // 何色のレアリティかを取得して、3Dモデルを表示する.
            RootScript.Cut2SwitchProcessExpectant(m_ProcessExpectantVariation);
        }

        /// <summary>
        /// 【Cut2】 期待度ＳＥ差分制御.
        /// </summary>
        private void SwitchSEProcessExpextant()
        {
            printf("期待度行程SE分岐");
            // Sound names are passed as strings; the root script chooses which one plays.
            RootScript.Cut2SwitchSEProcessExpextant(m_ProcessExpectantSE);
        }

        /// <summary>
        /// 【Cut2】 チャンスアップ効果差分制御.
        /// </summary>
        private void Cut2ChanceUpEffect()
        {
            printf("【鉱石チャンスアップエフェクト変化制御】差分4つ");
            // The chance-up switch receives the smoke array here and the stone array in the next
            // handler.
            RootScript.Cut2SwitcAnimationByChanceUp(m_EffectSmokeVariation);
        }

        /// <summary>
        /// 【Cut2】 チャンスアップ効果差分制御.
        /// </summary>
        private void Cut2ChanceUpStone()
        {
            printf("【チャンスアップ時鉱石変え制御】差分4つ");
            // Reuses m_StoneVariation, the same array the start-stone handler passes to the rarity
            // switch.
            RootScript.Cut2SwitcAnimationByChanceUp(m_StoneVariation);
        }

        /// <summary>
        /// 【Cut2】 チャンスアップＳＥ差分制御.
        /// </summary>
        private void SwitchSEChanceUp()
        {
            // Unlike the other handlers, no label is logged before this call.
            RootScript.Cut2SwitchSEChanceUp(m_ChanceUpSE);
        }

        /// <summary>
        /// 【Cut2】 鬼娘差分制御.
        /// </summary>
        private void Cut2SwitchOnimusume()
        {
            printf("【鬼娘期待度効果差分】差分４つ");
            RootScript.Cut2SwitchOnimusume(m_OnimusumeVariation);
        }

        /// <summary>
        /// 【Cut2】 鬼娘ボイス差分制御.
        /// </summary>
        private void Cut2SwitchOnimusumeVoice()
        {
            printf("【鬼娘期待度ボイス差分】差分４つ");
            // The voice names come from m_ProcessOnimusumeVoice; choosing among them is left to
            // the root script.
            RootScript.Cut2SwitchOnimusumeVoice(m_ProcessOnimusumeVoice);
        }

        /// <summary>
        /// 全ての鉱石を非表示.
        /// </summary>
        private void DisableStone()
        {
            // An empty array does nothing; an unset array or a null element throws
            // NullReferenceException.
            foreach (GameObject val in m_StoneVariation)
            {
                val.SetActive(false);
            }
        }

        /// <summary>
        /// 全ての鉱石エフェクトを非表示.
        /// </summary>
        private void DisableEffectStone()
        {
            foreach (GameObject val in m_EffectStoneVariation)
            {
                val.SetActive(false);
            }
        }

        /// <summary>
        /// 全ての煙エフェクトを非表示.
        /// </summary>
        private void DisableEffectSmoke()
        {
            foreach (GameObject val in m_EffectSmokeVariation)
            {
                val.SetActive(false);
            }
        }

        /// <summary>
        /// 全ての期待度エフェクトを非表示.
        /// </summary>
        private void DisableProcessExpectant()
        {
            foreach (GameObject val in m_ProcessExpectantVariation)
            {
                val.SetActive(false);
            }
        }

        /// <summary>
        /// 全ての鬼娘エフェクトを非表示.
        /// </summary>
        private void DisableOnimusume()
        {
            foreach (GameObject val in m_OnimusumeVariation)
            {
                val.SetActive(false);
            }
        }
    }
}

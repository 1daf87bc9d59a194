using UnityEngine;
using Galnovo.Demo;
using System.Collections;

using Samurai.App;
using Samurai.App.Demo;

using Galnovo.Demo.SamuraiAndFreeGacha;

/// <summary>
/// Receives animation events from the cutscene Animator and forwards each to the demo root script;
/// the method names must match the event names set on the clips.
/// </summary>
public class SamuraiAndFreeGachaCutProcessing : Samurai.aMb
{
    [SerializeField, Tooltip("デモシーン親スクリプト参照")]
    private cMbDemoSceneSamuraiAndFreeGachaCutMain demoRootScript;

    private Animator animator;

    [SerializeField, Tooltip("鏡エフェクトの更新回数")]
    public int updataMirrorEffectCountSet;
	/// <summary>
	/// Counter reset from updataMirrorEffectCountSet on every enable.
	/// </summary>
	public int updataMirrorEffectColorCount
	{
		get { return m_UpdataMirrorEffectColorCount; }
		set { m_UpdataMirrorEffectColorCount = value; }
	}
    private int m_UpdataMirrorEffectColorCount;

	// イニシャライズ
	void OnEnable()
	{
		m_UpdataMirrorEffectColorCount = updataMirrorEffectCountSet;
	}


    /// <summary>
    /// クリスタルの色更新
    /// </summary>
    void UpdateOrbColor()
    {
        //↓デモシーン親で実行
        demoRootScript.UpdateOrbColor();
    }

    /// <summary>
    /// クリスタル演出アニメーションプレイ
    /// </summary>
    void PlayOrbAnimation()
    {
		//↓デモシーン親で実行
        demoRootScript.PlayOrbAnimation();
    }

    /// <summary>
    /// サムライガチャの獲得侍ボイスプレイ
    /// </summary>
   void PlayDisplaySamuraiVoice()
    {
		//↓デモシーン親で実行
		demoRootScript.PlayDisplaySamuraiVoice();
    }

 
    // ★侍ガチャ動作ロジック

    /// <summary>
    /// 次の侍の入力受付準備 
    /// 　入力受付タイミングはカットシーンの動きが終了してから。
    /// 重複を避けるためにガチャ獲得の陰陽師ボイスが再生終了してから受付開始する
    /// </summary>
     void InitNextDisplaySamuraiDetail()
    {
		//↓デモシーン親で実行
		demoRootScript.InitNextDisplaySamuraiDetail();
    }

   

    /// <summary>
    /// 　鏡エフェクトの色更新
    /// </summary>
    void UpdataMirrorEffectColor()
    {
		//↓デモシーン親で実行
		demoRootScript.UpdataMirrorEffectColor();
    }

    // ★アニメーション制御

    /// <summary>
    /// アニメーション再生
    /// 　獲得侍の詳細表示準備
    /// </summary>
    IEnumerator ReadyNextDisplaySamurai()
    {
		//↓デモシーン親で実行
		yield return  Samurai.App.cGameManager.StartCoroutine(demoRootScript.ReadyNextDisplaySamurai());
    }

    //　★ボイス再生

    /// <summary>
    /// 陰陽師ボイス再生
    /// 登場時
    /// </summary>
    IEnumerator PlayOnmyojiiEntryVoice()
    {
		yield return Samurai.App.cGameManager.StartCoroutine(demoRootScript.PlayOnmyojiiEntryVoice());
    }

    /// <summary>
    /// 陰陽師ボイス
    /// 獲得侍を投げつける時のスペシャルセリフボイス
    /// </summary>
    IEnumerator PlayOnmyojiiThrowVoice()
    {
		yield return Samurai.App.cGameManager.StartCoroutine(demoRootScript.PlayOnmyojiiThrowVoice());
    }
		
    //　★入力制御　

    /// <summary>
    /// 入力禁止タイマー
    /// </summary>
    /// <param name="sec"></param>
    /// <returns></returns>
    IEnumerator InputLockTimer(float sec)
    {
		yield return Samurai.App.cGameManager.StartCoroutine(demoRootScript.InputLockTimer(sec));
    }

    // ★サウンド設定

    /// <summary>
    /// SEサウンドプレイ
    /// サウンド名の指定はシートに記載されているキュー名を記載する必要がある
    /// </summary>
    void PlaySE(string queName)
    {
		demoRootScript.PlaySoundEffect(queName);
    }
    
    /// <summary>
    /// 属性SEプレイ
    /// アニメーションイベント用
    /// 登場侍に合わせた属性（火、水、木、金、土）のSEが再生される
    /// </summary>
    void PlayElemtntSoundEffect()
    {
		demoRootScript.PlayElemtntSoundEffect ();
    }

    /// <summary>
    /// ガチャ出現時にジングル再生
    /// 現状SSR＋が登場した時の花火音
    /// </summary>
   void PlayJingle()
    {
		demoRootScript.PlayJingle();
    }

    /// <summary>
    /// ボイスSE停止
    /// </summary>
    void StopVoiceAndSe()
    {
		demoRootScript.StopVoiceAndSe();
    }



    // ★フリ―ポイントガチャシーン制御用

    /// <summary>
    /// 　クリスタルの表示（フリーポイントガチャからサムライガチャまでの間）
    /// </summary>
   void CrystalDisplay()
    {
		demoRootScript.CrystalDisplay();
    }

    /// <summary>
    /// フリーポイントガチャの時鏡の中央次から白い光が出るまでちょっと時間がかかる
    /// （　クリスタルの演出アニメーションが再生されてから鏡のシルエット登場まで毎回エフェクトが起動する　）
    /// </summary>
    void MirrorRefStart()
    {
		demoRootScript.MirrorRefStart();
    }
}

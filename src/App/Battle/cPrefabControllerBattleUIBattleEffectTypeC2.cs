/*
 * Battle effect controller that repeats the base Awake, Start and Update steps unchanged. It
 * differs from the base only in getAssetName, which returns "UIBattleEffectTypeC2" instead of the
 * base name.
 */
namespace Samurai.App.Battle
{
	using Samurai.UI;
	///////////////////////////////////////////////////////////////////////////////
	/** 
	 * バトルエフェクト "メッセージ表示タイプC 2"
	 */
	public class cPrefabControllerBattleUIBattleEffectTypeC2 : cPrefabControllerBattleUIBattleEffect
	{
		public cPrefabControllerBattleUIBattleEffectTypeC2(aSceneController parentScene) : base(parentScene)
		{
		}
		
		public override void Awake()
		{
			ShowInit();
		}
		
		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			if(IsInitialize == false)
				return;
			
			if( IsPlaying == true )
				return;
		}
		
		public override string getAssetName()
		{
			return"UIBattleEffectTypeC2";
		}
	}
}

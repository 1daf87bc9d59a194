/*
 * Battle effect controller that repeats the base Awake, Start and Update steps unchanged. It
 * differs from the base only in getAssetName, which returns "UIBattleEffectReset" instead of the
 * base name.
 */
namespace Samurai.App.Battle
{
	using Samurai.UI;
	///////////////////////////////////////////////////////////////////////////////
	/** 
	 * バトルエフェクト "状態異常解除"
	 */
	public class cPrefabControllerBattleUIBattleEffectReset : cPrefabControllerBattleUIBattleEffect
	{
		public cPrefabControllerBattleUIBattleEffectReset(aSceneController parentScene) : base(parentScene)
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
		public override string getAssetName(){
			return"UIBattleEffectReset";
		}
	}
}

/*
 * Base controller for battle effect prefabs: Awake calls ShowInit, Start calls InitializeEnd,
 * Update only checks its state, and getAssetName returns a name that each subclass overrides.
 */
namespace Samurai.App.Battle
{
	using Samurai.UI;
	///////////////////////////////////////////////////////////////////////////////
	/** 
	 * バトルエフェクト
	 */
	public class cPrefabControllerBattleUIBattleEffect : aPrefabController
	{
		public cPrefabControllerBattleUIBattleEffect(aSceneController parentScene) : base(parentScene)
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

		public virtual string getAssetName()
		{
			return"UIBattleEffect";
		}
	}
}

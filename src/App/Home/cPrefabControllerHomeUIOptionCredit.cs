/*
 * Loads the credit-screen UI prefab from an asset bundle, binds its single text label in Awake,
 * and lets callers replace that label's text through SetText; Update only guards on initialization
 * and transitions and reacts to no input.
 */
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIOptionCredit : aPrefabController
	{
		private UILabel m_Text;
		
		public cPrefabControllerHomeUIOptionCredit(aSceneController parentScene)
			:base(parentScene)
		{

		}

        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab   = rm.Load("UI/Home/UIOptionCredit", false);
            while (ab.IsLoading) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload(false);
        }

        public override void Awake()
        {
            var indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_Text = indexer.getGameObject("Text").GetComponent<UILabel>();
            
            ShowInit();
        }

        public override void Start()
        {
            // Marks initialization done, which lets Update get past its first guard.
            InitializeEnd();
        }

        public override void Update()
        {
			// 初期化前なら何もしない.
			if( !IsInitialize ) return;
			
			// 画面切り替えポップアップで何もしない.
			if( IsPlaying ) return;
        }
		
		/// <summary>
		/// テキストを設定する.
		/// </summary>
		/// <param name="text">Text.</param>
		public void SetText(string text)
		{
			// Needs Awake to have run first, because m_Text stays null until then.
			m_Text.text = text;
		}

    }
}

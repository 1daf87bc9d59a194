/*
 * Controls the quest overlay shared across quest menus. It covers the title, the menu, back and
 * kunoichi buttons, an intimacy button with its effect panel, a difficulty selector, a stamina
 * gauge and a swappable field panel. create builds the gauge, instantiates the prefab on the
 * UI_Over layer, and then parents the gauge under its slot. Each Update turns button Release
 * states into press flags that the owning scene polls. ShowIntimacy and changeField are coroutines
 * that open the intimacy panel and replace the field.
 */
using Samurai.App.Common;
using Samurai.UI;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUICommonQuestMenu : aPrefabController
	{
		/// <summary>
		/// Seconds the intimacy button takes to fade in or out in showIntimacyButtonAndField_.
		/// </summary>
		private static readonly float IntimacyFadeOutTime = 0.3f;

		private UnityEngine.GameObject m_TitleObject;

		private UnityEngine.GameObject m_KunoichiObject;

		private UIWidget m_IntimacyObject;

		private UnityEngine.GameObject m_DifficultyRoot;
		
		private UnityEngine.GameObject m_DifficultyButtonRoot;

		private UILabel m_Title;

		private Samurai.UI.cMbUIControlButton m_MenuButton;

		private Samurai.UI.cMbUIControlButton m_BackButton;

		private Samurai.UI.cMbUIControlButton m_KunoichiButton;

		private Samurai.UI.cMbUIControlButton m_IntimacyButton;

		private Samurai.UI.cMbUIControlButton m_IntimacyCloseButton;
		
		private Samurai.UI.cMbUIControlButton m_DifficultyButton;

		private UILabel m_DifficultyLabel;

		private UISprite m_DifficultyButtonSprite;
		
		private UISprite m_SelectedDifficulty;
		
		private bool m_MenuPress;

		private bool m_BackPress;

		private bool m_KunoichiPress;

		private bool m_IntimacyPress;

		private bool m_IntimacyClosePress;
		
		private bool m_DifficultyPress;

		private string m_NextScene;

		/// <summary>
		/// The field panel currently shown, or null when none has been loaded or the field type is
		/// NONE.
		/// </summary>
		private cPrefabControllerHomeUIQuestField m_Field;
		
		private cPrefabControllerCommonUIStaminaGauge m_UIStaminaGauge;

		private eFieldType m_FieldType;
		
		private cMbUISimpleFade m_IntimacyEffectObjFade;
		
		private cMbCommonUIKunoichiIntimacyEffect m_IntimacyEffectList;

		private UnityEngine.GameObject m_StaminaParent;

		public cPrefabControllerHomeUICommonQuestMenu(Samurai.App.aSceneController parentScene) : base(parentScene)
		{
		}
		public bool MenuPress
		{
			get
			{
				return this.m_MenuPress;
			}
		}

		public bool BackPress
		{
			get
			{
				return this.m_BackPress;
			}
		}

		public bool KunoichiPress
		{
			get
			{
				return this.m_KunoichiPress;
			}
		}

		public bool IntimacyPress
		{
			get
			{
				return this.m_IntimacyPress;
			}
			set
			{
				this.m_IntimacyPress = value;
			}
		}

		public bool DifficultyPress
		{
			get
			{
				return this.m_DifficultyPress;
			}
		}

		public void SetButtonEnable(bool enable)
		{
			CSTransform.SetSafeActive(m_DifficultyButtonRoot, enable);
		}

		public string NextScene
		{
			get
			{
				return this.m_NextScene;
			}
			set
			{
				this.m_NextScene = value;
			}
		}
		
		public eFieldType FieldType
		{
			get
			{
				return this.m_FieldType;
			}
		}

		public IEnumerator create()
		{
			this.m_UIStaminaGauge = new cPrefabControllerCommonUIStaminaGauge(this.ParentScene);
			// The gauge is created first but reparented only after the prefab is instantiated. The
			// slot belongs to that prefab, and m_StaminaParent is assigned in Awake.
			yield return cGameManager.StartCoroutine(this.m_UIStaminaGauge.Create(false, false, eLayer.UI_Over));
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIQuestCommon", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
			ab.Unload(false);
			this.AddChildPrefabController(m_UIStaminaGauge);
			this.m_UIStaminaGauge.Object.transform.parent = m_StaminaParent.transform;
			this.m_UIStaminaGauge.Object.transform.localPosition = UnityEngine.Vector3.zero;
		}

		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer component = base.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			this.m_MenuButton = component.getGameObject("Menu").GetComponent<Samurai.UI.cMbUIControlButton>();
			this.m_BackButton = component.getGameObject("Back").GetComponent<Samurai.UI.cMbUIControlButton>();
			this.m_KunoichiButton = component.getGameObject("Kunoichi").GetComponent<Samurai.UI.cMbUIControlButton>();
			this.m_IntimacyButton = component.getGameObject("Intimacy").GetComponent<Samurai.UI.cMbUIControlButton>();
			this.m_IntimacyCloseButton = component.getGameObject("IntimacyCloseButton").GetComponent<Samurai.UI.cMbUIControlButton>();
			this.m_Title = component.getGameObject("Title/Label").GetComponent<UILabel>();
			this.m_TitleObject = component.getGameObject("Title");
			this.m_KunoichiObject = component.getGameObject("KunoichiButtonObj");
			this.m_IntimacyObject = component.getComponent<UIWidget>("IntimacyButtonObj");
			m_IntimacyEffectObjFade = component.getComponent<cMbUISimpleFade>("IntimacyEffectObj");
			m_IntimacyEffectList = component.getComponent<cMbCommonUIKunoichiIntimacyEffect>("IntimacyEffectList");
			this.m_DifficultyRoot = component.getGameObject("DifficultyRoot");
			this.m_DifficultyButtonRoot = component.getGameObject("DifficultyButtonRoot");
			this.m_DifficultyButton = component.getComponent<cMbUIControlButton>("DifficultyButton");
			this.m_DifficultyLabel = component.getComponent<UILabel>("DifficultyLabel");
			this.m_DifficultyButtonSprite = component.getComponent<UISprite>("DifficultyButtonSprite");
			this.m_SelectedDifficulty = component.getComponent<UISprite>("SelectedDifficulty");
			this.m_StaminaParent = component.getGameObject("StaminaParent");
			this.m_IntimacyEffectList.Initialize();
			this.ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		public override void Update()
		{
			if (!base.IsInitialize)
			{
				return;
			}

			if (this.IsPlaying)
			{
				return;
			}

			this.m_MenuPress = (this.m_MenuButton.State == Samurai.eBtnState.Release);
			// Back is also triggered by the inherited BackButton value. Because that same value
			// sets the intimacy close flag below, one back input can set both flags.
			this.m_BackPress = (this.m_BackButton.State == Samurai.eBtnState.Release || this.BackButton);
			this.m_KunoichiPress = (this.m_KunoichiButton.State == Samurai.eBtnState.Release);
			this.m_DifficultyPress = (this.m_DifficultyButton.State == Samurai.eBtnState.Release);
			// This flag is recomputed every frame, so a value written through the setter lasts
			// only until the next Update that gets past the early returns.
			this.m_IntimacyPress = (this.m_IntimacyButton.State == Samurai.eBtnState.Release);
			this.m_IntimacyClosePress = (this.m_IntimacyCloseButton.State == Samurai.eBtnState.Release || this.BackButton);
		}

		public void setTitle(string title)
		{
			this.m_Title.text = title;
		}
		
		public void showTitle( bool flag )
		{
			CSTransform.SetSafeActive( m_TitleObject, flag );
		}

		public void showKunoichiButtonAndField(bool flag)
		{
			CSTransform.SetSafeActive( m_KunoichiObject, flag );
			// The intimacy button's parent object is toggled together with the kunoichi button.
			CSTransform.SetSafeActive( CSTransform.GetParent(m_IntimacyButton.gameObject), flag);
		}

		/// <summary>
		/// Runs the fade on the global coroutine runner and returns at once, without waiting for
		/// the fade to finish.
		/// </summary>
		public void showIntimacyButtonAndField( bool flag ) {
			cGameManager.StartCoroutine(showIntimacyButtonAndField_( flag ));
		}

		public IEnumerator ShowIntimacy() {
			m_IntimacyEffectObjFade.Show();
			SoundManager.PlaySE("se009");

			// Checks once per frame until Update sets m_IntimacyClosePress, either from the close
			// button or from BackButton.
			while (true)
			{
				if (m_IntimacyClosePress)
				{
					break;
				}
				yield return null;
			}
			
			m_IntimacyEffectObjFade.Hide();
			SoundManager.PlaySE("se003");
			
			// Clears the flag and resets the button so the next ShowIntimacy call does not close
			// at once on a stale press.
			m_IntimacyClosePress = false;
			m_IntimacyCloseButton.Reset();
		}
		
		private IEnumerator showIntimacyButtonAndField_( bool flag )
		{
			// Activates the object first so the fade can be seen. Showing (v = 1) fades alpha from
			// 0 to 1, and hiding (v = 0) fades it from 1 to 0.
			CSTransform.SetSafeActive( m_IntimacyObject.gameObject, true );
			int v = (flag == true) ? 1 : 0;
			m_IntimacyObject.alpha = 1 - v;
			float time = 0f;
			// Time advances before each Lerp, so the last frame can pass a ratio above 1.
			// Mathf.Lerp clamps that ratio, and alpha is then set to exactly v after the loop.
			while ( time <= IntimacyFadeOutTime ) {
				time += Time.deltaTime;
				m_IntimacyObject.alpha = UnityEngine.Mathf.Lerp( 1 - v, v, time / IntimacyFadeOutTime );
				yield return null;
			}
			m_IntimacyObject.alpha = v;
			// When hiding, the object is deactivated only after its alpha has reached 0.
			CSTransform.SetSafeActive( m_IntimacyObject.gameObject, flag );
		}

		public void showField(bool flag)
		{
			// Does nothing while no field is loaded.
			if (this.m_Field != null)
			{
				if (flag)
				{
					m_Field.Show(0f);
				}
				else
				{
					m_Field.Hide(0f);
				}
			}
		}

		public cMbUIControlButton MenuButtonControl
		{
			get
			{
				return this.m_MenuButton;
			}
		}
		
		public cMbUIControlButton BackButtonControl
		{
			get
			{
				return this.m_BackButton;
			}
		}

		public IEnumerator changeField(eFieldType id)
		{
			// Records the field type even when the call returns early because that field is
			// already shown.
			this.m_FieldType = id;

			if (m_Field != null)
			{
				if (m_Field.ID == id)
				{
					yield break;
				}
			}
			
			// Starts hiding the old field before loading the new one, so its hide animation can
			// run during the load. The old field is removed only after its IsPlaying turns false.
			if (m_Field != null)
			{
				m_Field.Hide(0f);
			}
			cPrefabControllerHomeUIQuestField work = null;
			// For NONE no new field is created, so m_Field stays null once the old field is
			// removed.
			if ( id != eFieldType.NONE ) {
				work = new cPrefabControllerHomeUIQuestField( ParentScene );
				yield return cGameManager.StartCoroutine(work.create(id));
			}
			if (m_Field != null)
			{
				while (m_Field.IsPlaying)
				{
					yield return null;
				}
				
				RemoveChildPrefabController(m_Field);
				m_Field.Destroy(true);
				m_Field = null;
			}

			m_Field = work;
			if (m_Field != null)
			{
				// Waits for the new field to finish its own initialization before showing it and
				// adopting it as a child controller.
				while (!m_Field.IsInitialize)
				{
					yield return null;
				}
				m_Field.Show(0f);
				AddChildPrefabController(m_Field);
			}
		}

		/// <summary>
		/// Removes and destroys the current field, so it goes away together with this menu.
		/// </summary>
		public override void OnDestroy()
		{
			if (m_Field != null)
			{
				RemoveChildPrefabController(m_Field);
				m_Field.Destroy(true);
				m_Field = null;
			}
		}

		public void setDifficulty(eQuestDifficulty d)
		{
			// Sets the label text from the quest table and the button tint from Utility, both
			// keyed by the same difficulty.
			m_DifficultyLabel.text = cGameManager.GetInstance().ParamManager.QuestTable.getDifficultyText(d);
			m_DifficultyButtonSprite.color = Utility.getDifficultyButtonColor(d);
			string sprite_name = null;
            // Any value other than Hard or VeryHard falls through the default label to the normal
            // sprite.
            switch (d) {
			default:
			case eQuestDifficulty.Normal:
				sprite_name = "mnq_difficulty_label_normal";
				break;
			case eQuestDifficulty.Hard:
				sprite_name = "mnq_difficulty_label_hard";
				break;
			case eQuestDifficulty.VeryHard:
				sprite_name = "mnq_difficulty_label_vhard";
				break;
			}
			if (sprite_name != null) {
				m_SelectedDifficulty.spriteName = sprite_name;
			}
		}
		
		public void setDifficultyDisplay(bool flag)
		{
			CSTransform.SetSafeActive(m_DifficultyRoot, flag);
		}
	}
}

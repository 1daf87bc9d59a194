/*
 * Builds one mission row of the result screen for a given field result and mission index. create
 * stores the data and index, builds an item thumbnail with a loaded atlas when the mission has a
 * reward, then instantiates the row prefab. Awake reads the stored data to fill the labels and
 * clear markers, and create then puts the thumbnail under the Icon object that Awake found. A
 * caller uses clear to switch the row to its cleared look, and OnDestroy releases the thumbnail
 * atlas.
 */
using System.Collections;

using Samurai.App.Common;


namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIResultMission : aPrefabController
	{
	
		public cPrefabControllerFieldUIResultMission( aSceneController parentScene )
		: base( parentScene )
		{
		
		}

		cPrefabControllerCommonItemThumb	m_Thumb;
		int m_MissionIndex;

		cSamurai m_Samurai;
		cKunoichi m_Kunoichi;
		cWeapon m_Weapon;
		iItemData m_ItemData;
		cFieldData		m_FieldData;

		UnityEngine.GameObject m_Icon;
		UnityEngine.GameObject m_Clear;
		UnityEngine.GameObject m_NotClear;


		public IEnumerator create( cAssetBundle ab, cFieldData data, int index )
		{
			cResourceManager rm = ParentScene.ResourceManager;

			m_FieldData = data;
			// These must be set before InstantiatePrefabUI because Awake reads them.
			m_MissionIndex = index;
			
			cItem item = m_FieldData.QuestData.getMissionReward ((int)m_FieldData.Difficulty, m_MissionIndex);
			// Without a reward, no thumbnail is made and the Icon object stays empty.
			if (item != null) {
				m_Thumb = new cPrefabControllerCommonItemThumb( ParentScene );
				yield return cGameManager.StartCoroutine( m_Thumb.create( eLayer.UI, 1f ) );
				m_Thumb.setItem( item, eItemThumbType.None );
				m_Thumb.setButtonMode( eBtnInputMode.NoInput );
				yield return cGameManager.StartCoroutine (m_Thumb.loadAtlas ());
			}
			rm.InstantiatePrefabUI( ab.GetObjectFromName( "UIResultMission" ), this, eLayer.UI ,string.Empty );

			if (m_Thumb != null) {
				// m_Icon is read right after instantiation, so this depends on Awake having
				// already set it.
				m_Thumb.Object.transform.parent = m_Icon.transform;
				m_Thumb.Object.transform.localPosition = UnityEngine.Vector3.zero;
				m_Thumb.Object.transform.localScale = UnityEngine.Vector3.one;
				AddChildPrefabController (m_Thumb);
			}
		}
		public override void OnDestroy ()
		{
			if (m_Thumb != null) {
				// The release runs as its own coroutine and is not awaited.
				cGameManager.StartCoroutine (m_Thumb.releaseAtlas ());
			}
		}
			
		public override void Awake ()
		{
			Samurai.UI.cMbUIControlIndexer indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			Common.cQuestInfomation quest = GameManager.ParamManager.QuestTable.get (m_FieldData.ID);
			bool isClear = quest.checkMissionClear (m_FieldData.Difficulty, m_MissionIndex);
			bool received = m_FieldData.MissionResult [m_MissionIndex];
			// Cleared shows only when the quest reports the mission clear and its MissionResult
			// entry is false; e.g. clear true and entry true gives false, so NotClear shows
			// instead.
			isClear = !received && isClear;
			cItem item = m_FieldData.QuestData.getMissionReward ((int)m_FieldData.Difficulty, m_MissionIndex);
			string text = m_FieldData.QuestData.getMissionText ((int)m_FieldData.Difficulty, m_MissionIndex);

			m_Clear = indexer.getGameObject("Clear");
			m_NotClear = indexer.getGameObject("NotClear");
			CSTransform.SetSafeActive (indexer.getGameObject("Cleared"), isClear);
			CSTransform.SetSafeActive (m_NotClear, !isClear);
			// Clear starts hidden and only clear() turns it on.
			CSTransform.SetSafeActive (m_Clear, false);

			UnityEngine.GameObject g;

			g = indexer.getGameObject("Title");
			g.GetComponent<UILabel>().text = item != null ? item.Name : string.Empty;

			g = indexer.getGameObject ("Text");
			g.GetComponent<UILabel>().text = text;

			g = indexer.getGameObject ("Mission");
			// The mission number is shown one-based, so index 0 shows as 1.
			g.GetComponent<UILabel>().text = Text.Get ("FieldResultMission") + (m_MissionIndex + 1); 
			
			m_Icon = indexer.getGameObject ("Icon");

			ShowInit();
		}

		/// <summary>
		/// Swaps NotClear for Clear and plays a sound effect; it does not touch the Cleared marker
		/// set in Awake.
		/// </summary>
		public void clear()
		{
			CSTransform.SetSafeActive (m_Clear, true);
			CSTransform.SetSafeActive (m_NotClear, false);
			SoundManager.PlaySE ("se320", false, string.Empty, string.Empty);
		}

		public override void Start ()
		{
			InitializeEnd ();
		}
		public override void Update ()
		{
			if (!IsInitialize) {
				return;
			}
			if (IsPlaying) {
				return;
			}
		}
	}
}

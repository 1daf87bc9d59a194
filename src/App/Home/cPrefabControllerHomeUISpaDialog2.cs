/*
 * Runs a two-button yes/no spa dialog: create loads and instantiates its prefab, and Update
 * recomputes each press flag every frame for the owning scene to poll.
 */
using System.Collections;
using System;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Battle;
using Samurai.App.Common;

namespace Samurai.App.Home {
	public class cPrefabControllerHomeUISpaDialog2 : aPrefabController
	{
		
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_YesButton;
		private bool            	m_pressYes = false;
		private cMbUIControlButton	m_NoButton;
		private bool            	m_pressNo = false;

		
		public cPrefabControllerHomeUISpaDialog2(aSceneController parentScene) : base(parentScene) {}
		
		public bool isPressYes {
			get { return m_pressYes; }
		}
		
		public bool isPressNo {
			get { return m_pressNo; }
		}

		public override void Awake() {
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_YesButton = m_Indexer.getUIController<cMbUIControlButton>("YesButton");
			m_NoButton = m_Indexer.getUIController<cMbUIControlButton>("NoButton");

			ShowInit();
		}

		public override void Start() {
			InitializeEnd();
		}

		public override void Update() {
			if (false == IsInitialize) return;
			if (true == IsPlaying) return;
			
			// Flags are recomputed every frame rather than latched, so each is true only while its
			// button reports Release; the back button also counts as no.
			m_pressYes = m_YesButton.State == eBtnState.Release;
			m_pressNo = m_NoButton.State == eBtnState.Release || BackButton;
		}
		
		public IEnumerator create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UISpaDialog2", false);
			
			for(;;) {
				if (false == ab.IsLoading) break;
				yield return null;
			}
			
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
		}
	}
}

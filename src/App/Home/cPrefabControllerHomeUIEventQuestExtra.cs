/*
 * Home-screen extra event quest prefab controller that shows exactly one of two child objects,
 * "Event" or "Chara", chosen by the Type passed to the constructor. Awake sets the visibility and
 * calls ShowInit, and Start calls InitializeEnd. Update returns early and has no further work.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Home
{
    /// <summary>
    /// アイテムイベントクエスト
    /// </summary>
    public class cPrefabControllerHomeUIEventQuestExtra : aPrefabController
    {
        /// <summary>
        /// Set only by the constructor, so the choice of child object is fixed for the life of the
        /// controller.
        /// </summary>
        Type m_Type;

        public cPrefabControllerHomeUIEventQuestExtra(aSceneController parentScene,Type type)
            : base(parentScene) {
                m_Type = type;
        }
        public override void Awake()
        {
            cMbUIControlIndexer index = Object.GetComponent<cMbUIControlIndexer>();
            GameObject objEvent = index.getGameObject("Event");
            GameObject objChara = index.getGameObject("Chara");
            // Type has two values, so these two calls leave exactly one of the two objects active
            // and the other hidden.
            objEvent.SetActive(m_Type == Type.Event);
            objChara.SetActive(m_Type == Type.Chara);
            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            // Both guards return before any work, so Update currently does nothing either way.
            if (!IsInitialize) return;
            if (IsPlaying) return;

        }
        public enum Type
        {
            Event,
            Chara,
        }
    }
}

/*
 * Shows one PvP skill cut-in: the skill name, a skill icon and a frame tinted by element, driven
 * by an Animation. Awake finds the label, frame, icon parent and Animation, and empties the name.
 * Create reads m_IconParent, so it depends on Awake having run first. Create instantiates the
 * skill icon prefab under that parent as a child controller. SetData fills the label, icon and
 * frame colour. Play starts the animation with a sound effect. IsPlayingAnim and RewindAnim let a
 * caller wait for the animation or restart it.
 */
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Battle
{
    public class cPrefabControllerBattleUIPvPBattleSkillCutIn : aPrefabController
    {
        private GameObject m_IconParent;
        private UILabel m_SkillName;
        private UISprite m_Frame;

        private cPrefabControllerCommonUISkillIcon m_UISkillIcon;
        private cSamuraiSkillData m_SkillData;

        private Animation m_Anim;

        public cPrefabControllerBattleUIPvPBattleSkillCutIn(aSceneController parentScene) : base(parentScene)
        {
        }

        public void Create(bool is_enemy, Object UISkillIconObject)
        {
            var rm = ParentScene.ResourceManager;
            m_UISkillIcon = new cPrefabControllerCommonUISkillIcon(ParentScene);
            rm.InstantiatePrefabUI(UISkillIconObject, m_UISkillIcon, eLayer.UI);
            // The icon is placed at the origin of IconParent and registered as a child controller.
            m_UISkillIcon.setRootObject(m_IconParent, false);
            m_UISkillIcon.Object.transform.localPosition = Vector3.zero;
            AddChildPrefabController(m_UISkillIcon);
        }

        public void SetData(cSamuraiSkillData data, eElement element)
        {
            // Repeating the same skill data returns early. The element is then ignored, so a new
            // element with the same data does not recolour the frame.
            if (m_SkillData == data)
            {
                return;
            }
            m_SkillData = data;

            m_SkillName.text = m_SkillData.Name;
            m_UISkillIcon.setIcon(m_SkillData);
            // The frame background colour comes from the element via cBattleUIUtility.
            m_Frame.color = cBattleUIUtility.GetElementColorBackground(element);
        }

        /// <summary>
        /// Starts the cut-in animation together with the permanent skill-cut-in sound effect.
        /// </summary>
        public void Play()
        {
            m_Anim.Play();
            this.SoundManager.PlaySE(ePermanentlySE.se005_SkillCutIn, false);
        }

        public void RewindAnim()
        {
            m_Anim.Rewind();
        }

        public bool IsPlayingAnim
        {
            // Reports false when the prefab has no Animation component, so wait loops on it end
            // immediately.
            get { return m_Anim != null ? m_Anim.isPlaying : false; }
        }

        public override void Awake()
        {
            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_Anim = Object.GetComponent<Animation>();

            m_IconParent = indexer.getGameObject("IconParent");
            m_SkillName = indexer.getComponent<UILabel>("Name");
            m_Frame = indexer.getComponent<UISprite>("Frame");

            // Clearing the data lets the first SetData call always apply.
            m_SkillData = null;
            m_SkillName.text = string.Empty;

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if (!this.IsInitialize) return;
            if (this.IsPlaying) return;
        }
    }
}

/*
 * Shows one reserve samurai: a face thumbnail and an element icon. Awake finds both sprites and
 * the UIPlayTween. SetSamurai fills them from a samurai. Show and PlayTweenParticipateReserve each
 * point the same UIPlayTween at a different tween group and play it from the start.
 */
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Battle
{
    public class cPrefabControllerBattleUIReserve : aPrefabController
    {
        /// <summary>
        /// Tween group ids. Show plays group 100 and PlayTweenParticipateReserve plays group 201.
        /// </summary>
        const int TWEEN_GROUP_PARTICIPATE_RESERVE = 201;
        const int TWEEN_GROUP_SHOW = 100;

        private UISprite m_Face;
        private UISprite m_Element;

        private UIPlayTween m_playTween;

        public cPrefabControllerBattleUIReserve(aSceneController parentScene) : base(parentScene)
        {
        }

        public override void Awake()
        {
            var indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_Face = indexer.getComponent<UISprite>("SamuraiFace");
            m_Element = indexer.getComponent<UISprite>("SamuraiElement");
            m_playTween = Object.GetComponent<UIPlayTween>();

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

        /// <summary>
        /// The face uses the samurai's own thumbnail atlas with the fixed sprite name "thumbnail".
        /// The element icon name comes from Utility.getElementIconName.
        /// </summary>
        public void SetSamurai(cSamurai samurai)
        {
            m_Element.spriteName = Utility.getElementIconName(samurai.Element);
            m_Face.atlas = samurai.getThumbAtlas();
            m_Face.spriteName = "thumbnail";
        }

        public void PlayTweenParticipateReserve()
        {
            // The tween component is enabled only while it is set up and played, and left disabled
            // afterwards. resetOnPlay restarts the group's tweens from their beginning.
            if (m_playTween != null)
            {
                m_playTween.enabled = true;
                m_playTween.resetOnPlay = true;
                m_playTween.tweenGroup = TWEEN_GROUP_PARTICIPATE_RESERVE;
                m_playTween.Play(true);
                m_playTween.enabled = false;
            }
        }

        public override void Show(float delay = 0f)
        {
            // The base Show runs first, then the show tween group plays.
            base.Show(delay);

            if (m_playTween != null)
            {
                m_playTween.enabled = true;
                m_playTween.resetOnPlay = true;
                m_playTween.tweenGroup = TWEEN_GROUP_SHOW;
                m_playTween.Play(true);
                m_playTween.enabled = false;
            }
        }
    }
}

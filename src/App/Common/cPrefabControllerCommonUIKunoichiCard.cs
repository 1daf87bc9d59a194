/*
 * Displays a kunoichi card with its art atlas, voice actor, illustrator and name. Update records a
 * release of the card's button, and the Press property reports it once.
 */
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIKunoichiCard : aPrefabController 
	{

		private cMbUIControlIndexer	m_indexer;
		private UISprite m_Card;
		private cMbUIControlButton m_Button;

		private bool m_Press;
		
		public cPrefabControllerCommonUIKunoichiCard( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>
		/// Reading Press clears the flag, so one release is reported only to the first reader.
		/// </summary>
		public bool Press{
			get{ 
				bool tmp = m_Press;
				m_Press = false;
				return tmp;
			}
		}

		/// <summary>
		/// Needs Awake to have run first, because it uses the indexer and card sprite set there.
		/// </summary>
		public void set( cKunoichi kunoichi, UIAtlas atlas ) {
			m_Card.atlas = atlas;
			///  声優
			m_indexer.getComponent<UILabel>("Voice").text = kunoichi.Data.VoiceActor;
			/// イラストレーター
			m_indexer.getComponent<UILabel>("Illust").text = kunoichi.Data.Illustrator;
			
			/// カード名
			m_indexer.getComponent<UILabel>("Name").text = kunoichi.Data.Name;
		}

		~cPrefabControllerCommonUIKunoichiCard()
		{
		}

		public override void Awake()
		{
			m_indexer = Object.GetComponent< cMbUIControlIndexer >();
			m_Card = m_indexer.getComponent<UISprite>("Card");
			m_Button = m_indexer.getComponent<cMbUIControlButton>("Button");

			ShowInit();
		}
		       
		public void Init( cKunoichi kunoichi )
		{
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if( !IsInitialize )
			{
				return;
			}

			if( IsPlaying ){
				return;
			}
			// The press is recorded only after initialization and while no animation is playing.
			if( m_Button.State == eBtnState.Release ){
				m_Press = true;
			}
		}
	}
}

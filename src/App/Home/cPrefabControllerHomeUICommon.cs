/*
 * Drives the home screen's common header: two title lines, player name, level, money, gems, and an
 * experience bar with the amount left to the next level. Create instantiates the header prefab,
 * either from a bundle passed in or from the UI/Home directory it loads itself. Awake then finds
 * the labels, fills them from player data and applies any stored title. Titles set before Awake
 * are kept in m_titletxt and written once the labels exist.
 */
using Samurai.App.Common;
using Samurai.UI;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUICommon : aPrefabController
    {
		public enum eTitle
		{
			None,
			Main,
			Town,
			PartyOrganization,
			Max,
		}
		
		UILabel m_Title1;
		UILabel m_Title2;
		UILabel m_Name;
		UILabel m_Money;
		UILabel m_Gem;
		UILabel m_Level;
		UILabel m_Remain;
		UISprite m_Exp;
		/// <summary>
		/// Holds the two title strings, so a title set before the labels are found can still be
		/// applied in applyParam.
		/// </summary>
		string[] m_titletxt = new string[2];
		
		public cPrefabControllerHomeUICommon(aSceneController parentScene) : base( parentScene )
		{
		}

		public override void Awake()
		{
			m_Title1 = SearchComponent<UILabel>("Title1");;
			m_Title2 = SearchComponent<UILabel>("Title2");;
			m_Name = SearchComponent<UILabel>("Name");
			m_Level = SearchComponent<UILabel>("Level");
			m_Money = SearchComponent<UILabel>("Money");
			m_Gem = SearchComponent<UILabel>("Gem");
			m_Remain = SearchComponent<UILabel>("Remain");
			m_Exp = SearchComponent<UISprite>("Exp");

			applyParam();

			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}
			if ( IsPlaying )
			{
				return;
			}
		}

		public IEnumerator Create( cAssetBundle ab = null)
		{
			cResourceManager rm = ParentScene.ResourceManager;

			
			// The bundle is unloaded at the end only when this method loaded it itself. A bundle
			// passed in by the caller is left loaded.
			bool localLoad = false;
			if (ab == null)
			{
				ab = rm.LoadDirectory( "UI/Home", false, false ); 
				while ( ab.IsLoading )
				{
					yield return null;
				}
				localLoad = true;
			}

			ab.LoadAssetAsync(new string[] {
				"UICommon" 
			});
			while ( ab.IsLoadingAssets ) { yield return null; }
			
			rm.InstantiatePrefabUI( ab.GetObjectFromName("UICommon"), this, eLayer.UI, string.Empty );
			
			
			if (localLoad == true)
			{
				ab.Unload(false);
			}
		}

		void applyParam()
		{
			cGameParamManager param = cGameManager.GetInstance().ParamManager;
			cPlayer player = param.Player;

			int level = player.Level;
			int max = param.ExpTable.getPlayerExpCurrentMax( level );
			int exp = player.Exp;
			int remain = 0;
			float rate = 1f;
			// A negative maximum is treated as zero. With zero, remain stays 0 and rate stays 1,
			// so the bar is full. Example: max 200 and exp 50 give remain 150 and rate 0.25.
			if ( max < 0 ) {
				max = 0;
			}
			if ( max > 0 ) {
				remain = max - exp;
				rate = (float)exp / (float)max;
			}
			
			m_Name.text = player.Name;
			m_Level.text = level.ToString();
			m_Money.text = player.Money.ToString();
			m_Remain.text = string.Format( Text.Get( "HomeCommonExpRemain" ), remain );
			m_Gem.text = player.Gem.ToString();
			// Fills the bar by scaling its x axis by the rate.
			m_Exp.transform.localScale = new Vector3(rate, 1f);
			if (m_titletxt[0] != null)
			{
				m_Title1.text  = m_titletxt[0];
			}
			if (m_titletxt[1] != null)
			{
				m_Title2.text  = m_titletxt[1];
			}
		}
		
		public void setTitle(eTitle tit = eTitle.None)
		{
			int itit = (int)tit;
			string txt1 = string.Empty;
			string txt2 = string.Empty;
			// Only Main, Town and PartyOrganization (values 1 to 3) select keys, and None and Max
			// leave both titles empty. Column 0 of the key table is never read, because None fails
			// this check.
			if (itit < (int)eTitle.Max && itit > 0)
			{
				string[,] key = new string[,]{
					{null, "HomeCommonNameMain1", "HomeCommonNameTown1", "HomeCommonNamePartyOrganization1"},
					{null, "HomeCommonNameMain2", "HomeCommonNameTown2", "HomeCommonNamePartyOrganization2"},
				};
				txt1 = Text.Get(key[0, itit]);
				txt2 = Text.Get(key[1, itit]);
			}
			setTitle(txt1, txt2);
		}

		/// <summary>
		/// Always stores the strings, but writes them to the labels only once Awake has found those
		/// labels.
		/// </summary>
		public void setTitle(string txt1, string txt2 = "")
		{
			m_titletxt[0] = txt1;
			m_titletxt[1] = txt2;
			if (m_Title1 != null)
			{
				m_Title1.text  = m_titletxt[0];
			}
			if (m_Title2 != null)
			{
				m_Title2.text  = m_titletxt[1];
			}
		}

		/// <summary>
		/// Refreshes only the money label from current player data. Every other field keeps the
		/// value written in Awake.
		/// </summary>
		public void UpdateShowMoney()
		{
			cGameParamManager param = cGameManager.GetInstance().ParamManager;
			cPlayer player = param.Player;
			m_Money.text = player.Money.ToString();
		}
    }
}

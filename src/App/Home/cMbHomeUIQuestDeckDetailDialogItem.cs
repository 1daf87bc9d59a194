/*
 * Fills one row of the quest deck detail dialog, using the same labels for either a samurai or a
 * kunoichi. For a samurai it shows stats and a thumbnail; for a kunoichi it shows stat boosts,
 * sprite, element and grade. SetSamurai is a coroutine: it creates the thumbnail controller on
 * first use or releases the previous atlas otherwise, then loads the new atlas before writing the
 * numbers. Callers must run it to completion for the labels to update. Samurai stats are shown as
 * plain integers, while kunoichi boosts are floats shown with a sign and an up or down format.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cMbHomeUIQuestDeckDetailDialogItem : aMb
	{
		[SerializeField]
		private UILabel m_Label_HP;
		[SerializeField]
		private UILabel m_Label_CP;
		[SerializeField]
		private UILabel m_Label_Atk;
		[SerializeField]
		private UILabel m_Label_Atk_Crt;
		[SerializeField]
		private UILabel m_Label_Def;
		[SerializeField]
		private UILabel m_Label_Def_Crt;
		[SerializeField]
		private UILabel m_Label_Matk;
		[SerializeField]
		private UILabel m_Label_Matk_Crt;
		[SerializeField]
		private UILabel m_Label_Mdef;
		[SerializeField]
		private UILabel m_Label_Mdef_Crt;
		[SerializeField]
		private UILabel m_Label_Agi;
		[SerializeField]
		private UILabel m_Label_Luk;
		[SerializeField]
		private UILabel m_Label_Faith;
		[SerializeField]
		private UILabel m_Label_Heal;

		// Custom Inspector
		[SerializeField] private GameObject m_IconParent;

		[SerializeField]
		private UISprite m_Sprite_Kunoichi;
		[SerializeField]
		private UISprite m_Sprite_Element;
		[SerializeField]
		private UILabel m_Label_Grade;

		// c.f.
		private cPrefabControllerCommonSamuraiThumb m_SamuraiThumb = null;
		public cPrefabControllerCommonSamuraiThumb SamuraiThumb{
			get{ return m_SamuraiThumb; }
		}
		
		/// <summary>
		/// The placeholder receives the kunoichi ID as an integer written after "00". For example,
		/// ID 3 gives "mnq_status_kunoichi_003", while an ID of 12 gives
		/// "mnq_status_kunoichi_0012".
		/// </summary>
		private readonly string KUNOICHI_SPRITE_NAME = "mnq_status_kunoichi_00{0}";

		// Methods.

		public IEnumerator SetSamurai( cSamurai samurai, 
		                              aSceneController parentScene,
		                              int partyIndex ){
			if( m_SamuraiThumb == null ){
				// The controller is created once and kept for later calls, which only swap its
				// atlas.
				m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb( parentScene );
				yield return cGameManager.StartCoroutine( m_SamuraiThumb.create(eLayer.UI_Over,1f) );
				m_SamuraiThumb.setRootObject( m_IconParent, false );
			}
			else{
				// The previous samurai's atlas is released before setSamurai and loadAtlas bring
				// in the new one.
				yield return cGameManager.StartCoroutine( m_SamuraiThumb.releaseAtlas() );
			}
			m_SamuraiThumb.setSamurai( samurai, eSamuraiThumbType.None );
			m_SamuraiThumb.SetRole( partyIndex );
			yield return cGameManager.StartCoroutine( m_SamuraiThumb.loadAtlas() );

			// The four "_Disp" special values go to the critical labels, where GetCrtText adds a
			// prefix.
			SetSamuraiStatusText( samurai.HPMax, samurai.MPMax, samurai.Atk, samurai.Sp_Atk_Disp, samurai.Def, samurai.Sp_Def_Disp,
				samurai.MAtk, samurai.Sp_MAtk_Disp, samurai.MDef, samurai.Sp_MDef_Disp, samurai.Agi, samurai.Luck, samurai.Faith, samurai.Care);
		}

		public void SetKunoichi(cKunoichi k)
		{
			m_Sprite_Kunoichi.spriteName = string.Format(KUNOICHI_SPRITE_NAME, (int)k.ID);
			m_Sprite_Element.spriteName = Utility.getElementIconName(k.Element);
			m_Label_Grade.text = k.Grade.ToString();

			SetKunoichiStatusText( k.HPBoost_Disp, k.MPBoost_Disp, k.AtkBoost_Disp, k.AtkCrtBoost_Disp, k.DefBoost_Disp, k.DefCrtBoost_Disp, k.MAtkBoost_Disp, k.MAtkCrtBoost_Disp, k.MDefBoost_Disp, k.MDefCrtBoost_Disp, k.AgiBoost_Disp, k.LuckBoost_Disp, k.FaithBoost_Disp, k.HealBoost_Disp );
		}

		private void SetSamuraiStatusText( int hp, int cp, int atk, int atkCtr, int def, int defCtr, int matk, int matkCtr, int mdef, int mdefCtr, int agi, int luk, int faith, int heal)
		{
			m_Label_HP.text = hp.ToString();
			m_Label_CP.text = cp.ToString();
			m_Label_Atk.text = atk.ToString();
			m_Label_Def.text = def.ToString();
			m_Label_Matk.text = matk.ToString();
			m_Label_Mdef.text = mdef.ToString();
			m_Label_Agi.text = agi.ToString();
			m_Label_Luk.text = luk.ToString();
			m_Label_Faith.text = faith.ToString();
			m_Label_Heal.text = heal.ToString();

			m_Label_Atk_Crt.text = GetCrtText(atkCtr.ToString());
			m_Label_Def_Crt.text = GetCrtText(defCtr.ToString());
			m_Label_Matk_Crt.text = GetCrtText(matkCtr.ToString());
			m_Label_Mdef_Crt.text = GetCrtText(mdefCtr.ToString());
		}

		private void SetKunoichiStatusText(float hp, float cp, float atk, float atkCtr, float def, float defCtr, float matk, float matkCtr, float mdef, float mdefCtr, float agi, float luk, float faith, float heal)
		{
			m_Label_HP.text = GetKunoichiStatusText(hp);
			m_Label_CP.text = GetKunoichiStatusText(cp);
			m_Label_Atk.text = GetKunoichiStatusText(atk);
			m_Label_Def.text = GetKunoichiStatusText(def);
			m_Label_Matk.text = GetKunoichiStatusText(matk);
			m_Label_Mdef.text = GetKunoichiStatusText(mdef);
			m_Label_Agi.text = GetKunoichiStatusText(agi);
			m_Label_Luk.text = GetKunoichiStatusText(luk);
			m_Label_Faith.text = GetKunoichiStatusText(faith);
			m_Label_Heal.text = GetKunoichiStatusText(heal);

			m_Label_Atk_Crt.text = GetKunoichiStatusText(atkCtr, true);
			m_Label_Def_Crt.text = GetKunoichiStatusText(defCtr, true);
			m_Label_Matk_Crt.text = GetKunoichiStatusText(matkCtr, true);
			m_Label_Mdef_Crt.text = GetKunoichiStatusText(mdefCtr, true);
		}

		private string GetKunoichiStatusText(float value, bool isCrt = false)
		{
			string ret;

			// The sign of the value chooses the format. A positive value gets "+" and the up
			// format. A negative value keeps the minus sign produced by formatting and uses the
			// down format. Zero uses neither. For critical values the title prefix sits inside the
			// up or down wrapper; for example, 5 with isCrt becomes the up format around the
			// title, a space and "+5" as formatted.
			if(0 < value)
			{
				string text = "+" + string.Format(Text.Get("CommonKunoichiStatus"), value);
				ret = string.Format(Text.Get("CommonParamUpFormat"), (isCrt) ? GetCrtText(text) : text);
			}
			else if(value < 0)
			{
				string text = string.Format(Text.Get("CommonKunoichiStatus"), value);
				ret = string.Format(Text.Get("CommonParamDownFormat"), (isCrt) ? GetCrtText(text) : text);
			}
			else
			{
				// Here the value is converted with ToString before it is inserted, so a numeric
				// format specifier in the template does not affect it.
				string text = string.Format(Text.Get("CommonKunoichiStatus"), value.ToString());
				ret = (isCrt) ? GetCrtText(text) : text;
			}

			return ret;
		}

		private string GetCrtText(string value)
		{
			// Prefixes the localized critical title and a single space.
			return Text.Get("CommonCrtAtkTitle") + " " + value;
		}
	}
}

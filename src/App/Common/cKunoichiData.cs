/*
 * Holds the static data of one kunoichi, which load reads from a 92-byte binary record after the
 * caller supplies the ID. It also manages seven UI atlases for her art, each kind through its own
 * reference-counting cAtlasHolder. Every load or addReference needs a matching release before the
 * holder drops the atlas. Names are resolved from text keys at load, while flavor, illustrator and
 * voice-actor text are looked up on every access. All asset paths derive from BaseName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// くノ一データ. load() でバイナリの１レコードから作る. アトラスと参照数は実行時のもの.
	/// </summary>
	public class cKunoichiData
	{
		/// <summary>読み込んだくノ一の数 (cGameParamManager が設定する).</summary>
		public static int Count = 5;

		public const int CommandMax = 6;			// 習得コマンド数 (index 6 は cKunoichi で No001 固定).
		public const int HomeSkillMax = 3;			// 拠点スキル数.
		public const int SearchSkillMax = 3;		// 探索スキル数.
		public const int BattleSkillMax = 3;		// 戦闘スキル数.
		/// <summary>
		/// With three of each, indices 0-2 are home skills, 3-5 search skills and 6-8 battle
		/// skills, nine in all.
		/// </summary>
		public const int SkillMax = HomeSkillMax + SearchSkillMax + BattleSkillMax;	// 拠点, 探索, 戦闘 の順.
		public const int MultiplayCommandMax = 2;	// マルチプレイでくノ一が持つコマンド数.

		/// <summary>
		/// １つのアトラスの読み込みと参照数 (cSamuraiData のアトラスと同じ数え方).
		/// </summary>
		private class cAtlasHolder
		{
			public cUIAtlas Asset;
			/// <summary>
			/// Counts users of this holder, alongside the atlas object's own reference count.
			/// </summary>
			private int m_Refer;

			public IEnumerator load(string path, bool DLCDownloadMode)
			{
				// The count rises before the asynchronous load starts, so a caller that is still
				// waiting is already counted.
				m_Refer++;
				if (Asset == null)
				{
					cResourceManager rm = cGameManager.GetInstance().ResourceManager;
					cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(path, DLCDownloadMode);
					// Polls the async loader once per frame until it finishes, so the caller must
					// run this as a coroutine.
					while (sync.IsLoading)
					{
						yield return null;
					}
					Asset = sync.UIAtlas;
					// The loader is released once the atlas has been taken from it.
					sync.Release();
				}
				else
				{
					// The atlas is already loaded, so only its reference count grows and no second
					// load happens.
					Asset.AddReference();
				}
			}

			public void release()
			{
				if (Asset != null)
				{
					// When the atlas's own count reaches zero, the holder forgets it and resets
					// its count, so the next load fetches it again.
					int num = Asset.Release();
					if (num == 0)
					{
						Asset = null;
						m_Refer = 0;
					}
				}
				// The holder's own count also clears Asset when it reaches zero.
				if (m_Refer > 0)
				{
					m_Refer--;
					if (m_Refer == 0)
					{
						Asset = null;
					}
				}
			}

			public void addReference()
			{
				// Counts even when nothing is loaded yet; the atlas's own count grows only if the
				// atlas exists.
				m_Refer++;
				if (Asset != null)
				{
					Asset.AddReference();
				}
			}

			public UIAtlas get()
			{
				// Null until a load has finished, and again after the last release.
				return Asset != null ? Asset.UIAtlas : null;
			}

			public Vector2 getSize(string key)
			{
				// Returns Vector2.zero when the atlas is not loaded.
				return Asset != null ? Asset.GetSize(key) : Vector2.zero;
			}
		}

		private eKunoichi m_ID;
		private string m_Name;
		private string m_NameAlphabet;
		private bool m_IsPublished;
		private eElement m_Element;
		private eSex m_Sex;
		private eWeaponType m_WeaponType;
		private eWeaponType m_WeaponEquipType;
		private eKunoichiPursuit m_Pursuit;
		private float m_Scale;
		private int m_Life;
		private int m_LifeGrow;
		private int m_Mp;
		private int m_MpGrow;
		private Color m_Color1;
		private Color m_Color2;
		private eKunoichiCommand[] m_Command = new eKunoichiCommand[CommandMax];
		private int[] m_CommandLevel = new int[CommandMax];
		private eKunoichiSkill[] m_Skill = new eKunoichiSkill[SkillMax];
		private int[] m_SkillLevel = new int[SkillMax];

		private cAtlasHolder m_Atlas = new cAtlasHolder();
		private cAtlasHolder m_ThumbAtlas = new cAtlasHolder();
		private cAtlasHolder m_MarkAtlas = new cAtlasHolder();
		private cAtlasHolder m_MarkBlurAtlas = new cAtlasHolder();
		private cAtlasHolder m_MarkAddAtlas = new cAtlasHolder();
		private cAtlasHolder m_SpaAtlas = new cAtlasHolder();
		private cAtlasHolder m_PursuitAtlas = new cAtlasHolder();

		public cKunoichiData()
		{
		}

		public eKunoichi ID { get { return m_ID; } }
		public string Name { get { return m_Name; } }
		public string NameAlphabet { get { return m_NameAlphabet; } }
		public string Flavor { get { return Text.Get(string.Format("CommonKunoichiFlavor{0:000}", (int)m_ID)); } }
		public bool IsPublished { get { return m_IsPublished; } }
		public eElement Element { get { return m_Element; } }
		public eSex Sex { get { return m_Sex; } }
		public eWeaponType WeaponType { get { return m_WeaponType; } }
		public eWeaponType WeaponEquipType { get { return m_WeaponEquipType; } }
		public eKunoichiPursuit Pursuit { get { return m_Pursuit; } }
		public float Scale { get { return m_Scale; } }
		public int Life { get { return m_Life; } }
		public int LifeGrow { get { return m_LifeGrow; } }
		public int Mp { get { return m_Mp; } }
		public int MpGrow { get { return m_MpGrow; } }
		public Color Color1 { get { return m_Color1; } }
		public Color Color2 { get { return m_Color2; } }
		public string Illustrator { get { return Text.Get(string.Format("KunoichiProfileIllustrator{0:000}", (int)m_ID)); } }
		public string VoiceActor { get { return Text.Get(string.Format("KunoichiProfileCV{0:000}", (int)m_ID)); } }

		/// <summary>
		/// The ID is padded to four digits: ID 12 gives "kunoichi_0012", and AtlasPath becomes
		/// "Actor2D/Kunoichi/kunoichi_0012/kunoichi_0012".
		/// </summary>
		private string BaseName { get { return string.Format("kunoichi_{0:0000}", (int)m_ID); } }
		public string ActorPath { get { return "Actor/Kunoichi/" + BaseName + "/" + BaseName; } }
		public string ActorSpaPath { get { return "Actor/KunoichiSpa/" + BaseName + "/" + BaseName; } }
		public string MiniKunoichiPath { get { return "Actor/MiniKunoichi/" + BaseName + "/" + BaseName; } }
		/// <summary>
		/// 今のスキンのアクター. スキンが無ければ ActorPath.
		/// </summary>
		public string ActorPathFromSkin
		{
			get
			{
				cSkinData.cKunoichiSkinData skin = cGameManager.GetInstance().ParamManager.GetKunoichiSkinDataFromTime(m_ID);
				return (skin != null) ? skin.ActorPath : ActorPath;
			}
		}
		public string AtlasPath { get { return "Actor2D/Kunoichi/" + BaseName + "/" + BaseName; } }
		/// <summary>
		/// The thumbnail, mark and other atlas paths add a suffix to the file name, e.g.
		/// "kunoichi_0012_s" for the thumbnail.
		/// </summary>
		public string ThumbAtlasPath { get { return "Actor2D/KunoichiThumb/" + BaseName + "/" + BaseName + "_s"; } }
		public string MarkPath { get { return "Actor2D/KunoichiMark/" + BaseName + "/" + BaseName + "_mark"; } }
		public string MarkBlurPath { get { return "Actor2D/KunoichiMark/" + BaseName + "/" + BaseName + "_mark_blur"; } }
		public string MarkAddPath { get { return "Actor2D/KunoichiMark/" + BaseName + "/" + BaseName + "_mark_add"; } }
		public string SpaAtlasPath { get { return "Actor2D/KunoichiSpa/" + BaseName + "/" + BaseName + "_spa"; } }
		public string PursuitPath { get { return "Actor2D/KunoichiPursuit/" + BaseName + "/" + BaseName + "_pursuit"; } }

		/// <summary>
		/// Exposes the holder's atlas directly, so it is null before loadAtlas completes.
		/// </summary>
		public cUIAtlas AtlasAsset { get { return m_Atlas.Asset; } }
		public cUIAtlas MarkBlurAtlasAsset { get { return m_MarkBlurAtlas.Asset; } }

		/// <summary>
		/// Indices must be 0..5 for commands and 0..8 for skills; any other index throws
		/// IndexOutOfRangeException.
		/// </summary>
		public eKunoichiCommand getCommand(int index) { return m_Command[index]; }
		public int getCommandLevel(int index) { return m_CommandLevel[index]; }
		public eKunoichiSkill getSkill(int index) { return m_Skill[index]; }
		public int getSkillLevel(int index) { return m_SkillLevel[index]; }

		/// <summary>
		/// その段位でちょうど習得するコマンド. 無ければ null.
		/// </summary>
		public void getLearningCommand(int grade, out eKunoichiCommand[] commands)
		{
			List<eKunoichiCommand> list = new List<eKunoichiCommand>();
			for (int i = 0; i < CommandMax; i++)
			{
				// Only an exact grade match counts, and empty None entries are skipped. With
				// grades 1, 3, 3 and 5 in use, grade 3 returns two commands and grade 2 returns
				// null.
				if (m_Command[i] != eKunoichiCommand.None && m_CommandLevel[i] == grade) list.Add(m_Command[i]);
			}
			// Callers get null rather than an empty array when nothing is learned at that grade.
			commands = (list.Count > 0) ? list.ToArray() : null;
		}

		/// <summary>
		/// その段位でちょうど習得するスキル. 無ければ null.
		/// </summary>
		public void getLearningSkill(int grade, out eKunoichiSkill[] skills)
		{
			List<eKunoichiSkill> list = new List<eKunoichiSkill>();
			for (int i = 0; i < SkillMax; i++)
			{
				// Scans all nine slots, so home, search and battle skills learned at the same
				// grade come back together in that order.
				if (m_Skill[i] != eKunoichiSkill.None && m_SkillLevel[i] == grade) list.Add(m_Skill[i]);
			}
			skills = (list.Count > 0) ? list.ToArray() : null;
		}

		/// <summary>
		/// Each atlas kind pairs its load, release and addReference on its own holder, and the
		/// calls must balance before the holder clears the atlas.
		/// </summary>
		public IEnumerator loadAtlas(bool DLCDownloadMode = false) { return m_Atlas.load(AtlasPath, false); }
		public void releaseAtlas() { m_Atlas.release(); }
		public UIAtlas getAtlas() { return m_Atlas.get(); }
		public Vector2 getAtlasSize(string key) { return m_Atlas.getSize(key); }
		public void AddReferenceAtlas() { m_Atlas.addReference(); }

		public IEnumerator loadThumbAtlas(bool DLCDownloadMode = false) { return m_ThumbAtlas.load(ThumbAtlasPath, DLCDownloadMode); }
		public void releaseThumbAtlas() { m_ThumbAtlas.release(); }
		public UIAtlas getThumbAtlas() { return m_ThumbAtlas.get(); }
		public Vector2 getThumbAtlasSize(string key) { return m_ThumbAtlas.getSize(key); }
		public void AddReferenceThumbAtlas() { m_ThumbAtlas.addReference(); }

		public IEnumerator loadMarkAtlas(bool DLCDownloadMode = false) { return m_MarkAtlas.load(MarkPath, DLCDownloadMode); }
		public void releaseMarkAtlas() { m_MarkAtlas.release(); }
		public UIAtlas getMarkAtlas() { return m_MarkAtlas.get(); }
		public Vector2 getMarkAtlasSize(string key) { return m_MarkAtlas.getSize(key); }
		public void AddReferenceMarkAtlas() { m_MarkAtlas.addReference(); }

		public IEnumerator loadMarkBlurAtlas(bool DLCDownloadMode = false) { return m_MarkBlurAtlas.load(MarkBlurPath, DLCDownloadMode); }
		public void releaseMarkBlurAtlas() { m_MarkBlurAtlas.release(); }
		public UIAtlas getMarkBlurAtlas() { return m_MarkBlurAtlas.get(); }

		public IEnumerator loadMarkAddAtlas(bool DLCDownloadMode = false) { return m_MarkAddAtlas.load(MarkAddPath, DLCDownloadMode); }
		public void releaseMarkAddAtlas() { m_MarkAddAtlas.release(); }
		public UIAtlas getMarkAddAtlas() { return m_MarkAddAtlas.get(); }

		public IEnumerator loadSpaAtlas(bool DLCDownloadMode = false) { return m_SpaAtlas.load(SpaAtlasPath, DLCDownloadMode); }
		public void releaseSpaAtlas() { m_SpaAtlas.release(); }
		public UIAtlas getSpaAtlas() { return m_SpaAtlas.get(); }
		public Vector2 getSpaAtlasSize(string key) { return m_SpaAtlas.getSize(key); }

		public IEnumerator loadPursuitAtlas(bool DLCDownloadMode = false) { return m_PursuitAtlas.load(PursuitPath, DLCDownloadMode); }
		public void releasePursuitAtlas() { m_PursuitAtlas.release(); }
		public UIAtlas getPursuitAtlas() { return m_PursuitAtlas.get(); }
		public Vector2 getPursuitAtlasSize(string key) { return m_PursuitAtlas.getSize(key); }

		private static Color readColor(cBinaryReader reader)
		{
			// Each channel byte maps to the range 0..1: 255 gives 1.0 and 128 gives about 0.502.
			// The bytes are read in R, G, B, A order.
			float r = reader.getByte() / 255f;
			float g = reader.getByte() / 255f;
			float b = reader.getByte() / 255f;
			float a = reader.getByte() / 255f;
			return new Color(r, g, b, a);
		}

		// u8 Published, u8 eElement, u8 eSex, u8 WeaponType, u8 WeaponEquipType, u8 eKunoichiPursuit, u16 Scale%,
		// i32 Life, i32 LifeGrow, i32 Mp, i32 MpGrow, 4 x u8 Color1 (RGBA), 4 x u8 Color2,
		// CommandMax x (u16 eKunoichiCommand, u16 grade), SkillMax x (u16 eKunoichiSkill, u16 grade)
		public void load(eKunoichi id, cBinaryReader reader)
		{
			m_ID = id;
			// Name keys use the ID padded to three digits, so ID 12 reads "CommonKunoichiName012".
			m_Name = Text.Get(string.Format("CommonKunoichiName{0:000}", (int)m_ID));
			m_NameAlphabet = Text.Get(string.Format("CommonKunoichiNameAlphabet{0:000}", (int)m_ID));
			// Only a byte value of exactly 1 marks the kunoichi as published; 0, 2 or any other
			// value reads as false.
			m_IsPublished = reader.getByte() == 1;
			m_Element = (eElement)reader.getByte();
			m_Sex = (eSex)reader.getByte();
			m_WeaponType = (eWeaponType)reader.getByte();
			m_WeaponEquipType = (eWeaponType)reader.getByte();
			m_Pursuit = (eKunoichiPursuit)reader.getByte();
			// Scale is stored as a percentage, so 120 gives 1.2.
			m_Scale = reader.getUShort() * 0.01f;
			m_Life = reader.getInt();
			m_LifeGrow = reader.getInt();
			m_Mp = reader.getInt();
			m_MpGrow = reader.getInt();
			m_Color1 = readColor(reader);
			m_Color2 = readColor(reader);
			// The command pairs come before the skill pairs; together the 6 + 9 four-byte pairs
			// make up the last 60 bytes of the record.
			for (int i = 0; i < CommandMax; i++)
			{
				m_Command[i] = (eKunoichiCommand)reader.getUShort();
				m_CommandLevel[i] = reader.getUShort();
			}
			for (int i = 0; i < SkillMax; i++)
			{
				m_Skill[i] = (eKunoichiSkill)reader.getUShort();
				m_SkillLevel[i] = reader.getUShort();
			}
		}
	}
}

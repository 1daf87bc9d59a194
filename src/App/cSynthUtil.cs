/*
 * Works out the costs and gains of feeding one samurai to another, runs parts ("frag") addition
 * and rank-up, and crafts and equips items for samurai and kunoichi through server coroutines.
 * Formulas come as strings from the constant tables of the cGameParamManager. Number tokens in
 * each string are replaced with values, and cMath.EvaluateInteger turns the result into an int.
 * Each server action starts a cGameServer call with cGameManager.StartCoroutine and then stores
 * whether ResponseCode was OK in m_EquipResult or m_PowerUpResult. The frag flow keeps state
 * across calls: StartFragAdd captures the samurai and three parts items, Rankup or EndFragAdd
 * spends the reserved count through ProcFragAdd, and FragState reports the outcome.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App
{
	/// <summary>
	/// Instance members read constants and the player from the manager given to the constructor.
	/// Static members reach the param manager through cGameManager.GetInstance() instead, so they
	/// need no instance.
	/// </summary>
	public class cSynthUtil
	{
		/// <summary>
		/// Pairs the crafting cost of one equipment item with its material list. canEquipAll builds
		/// one of these for each slot whose owned stock runs short.
		/// </summary>
		private class cMaterialsInfo
		{
			public cMaterialsInfo(int money, cCompositeMaterials materials)
			{
				this.money = money;
				this.materials = materials;
			}

			public int money { get; private set; }
			public cCompositeMaterials materials { get; private set; }
		}

		/// <summary>
		/// Command slots below this index are never touched. Every command loop here runs from 2 up
		/// to, but not including, 7.
		/// </summary>
		private const int CommandActionBase = 2;
		/// <summary>
		/// Divisor of the squared level sum in calcWeaponLevelupCost.
		/// </summary>
		private const int MaxMaterial = 10;
		private cGameParamManager m_manager;
		private cPlayer m_player;
		/// <summary>
		/// Samurai being fed parts between StartFragAdd and EndFragAdd. When it is null, the Frag*
		/// properties return 0, 0.0 or null.
		/// </summary>
		private cSamurai m_FragSam;
		/// <summary>
		/// Snapshot taken just before the parts server call, so that a change in parts level can be
		/// detected afterwards.
		/// </summary>
		private cSamurai m_FragSamOld;
		/// <summary>
		/// Number of parts reserved to spend. Rankup sets it, and ProcFragAdd and EndFragAdd return
		/// it to 0.
		/// </summary>
		private int m_ReserveUseFragCount;
		private int m_FragMax;
		/// <summary>
		/// Parts still missing when StartFragAdd ran. It is not refreshed until the next
		/// StartFragAdd.
		/// </summary>
		private int m_FragRemain;
		/// <summary>
		/// True while ProcFragAdd waits on the server. StartFragAdd returns at once, and
		/// ProcFragAdd spins a frame at a time, while it is set.
		/// </summary>
		private bool m_FragAddBusy;
		private bool m_FragAddConfirmYes;
		/// <summary>
		/// The samurai's own parts item, the parts item matching its element, and the almighty
		/// parts item. After StartFragAdd each one is non-null, because a missing item is replaced
		/// by a count-0 cItem.
		/// </summary>
		private cItem m_FragItem;
		private cItem m_ElementFragItem;
		private cItem m_AlmightyFragItem;
		private eFragState m_FragState;
		
		/// <summary>
		/// m_player is read once here. CanFragAdd and StartFragAdd use this cached reference, while
		/// the static methods read ParamManager.Player on every call.
		/// </summary>
		public cSynthUtil(cGameParamManager manager)
		{
			m_manager = manager;
			m_player = manager.Player;
		}

		/// <summary>
		/// The constant tables are fetched from the manager on each access and are not cached.
		/// </summary>
		private cConstantsSamuraiLevelupData ConstData
		{
			get
			{
				return m_manager.ConstantsSamuraiLevelupData;
			}
		}

		private cConstantsSamuraiRarityUp ConstDataRarity
		{
			get
			{
				return m_manager.ConstantsSamuraiRarityUp;
			}
		}

		private cExpTable ExpTable
		{
			get
			{
				return m_manager.ExpTable;
			}
		}

		/// <summary>
		/// Returns true only when the level is at its max for the rarity and parts level, and every
		/// non-null command whose Action is not None is also at level max. Null or None commands
		/// are ignored, so a samurai with none of them is limited by level alone.
		/// </summary>
		public bool checkUpgradeLimit(cSamurai sam)
		{
			bool limit = ExpTable.isSamuraiLevelMax(sam.Level, sam.Data.Rare, sam.SamuraiPartsLevel);

			foreach(cSamuraiCommand cmd in sam.Command)
			{
				if(cmd == null)
				{
					continue;
				}

				if(cmd.Action == eCommandAction.None)
				{
					continue;
				}

				limit &= cmd.isLevelMax;
			}

			return limit;
		}

		public bool checkEvolveLimit(cSamurai sam)
		{
			// クエストコード・関連イベント中は進化不可
			// ここでのチェックは行わず、呼び出し元にて対応

			return sam.Data.NextId == eSamurai.None;
		}

		/// <summary>
		/// Resets add_exp and add_command_exp but only adds to add_samurailuck and add_frag, so
		/// callers pass starting values for those two. Each feed samurai goes through three steps
		/// in order: a same-ID bonus, a base exp contribution chosen by FeedType, then command exp
		/// for target slots 2 to 6.
		/// </summary>
		private void calcSamuraiAddExp(cSamurai mySamurai, cSamurai[] feedSamurais, ref int add_exp, ref int[] add_command_exp, ref int add_samurailuck, ref int add_frag, cSamuraiAdditiveParam add_additiveparam)
		{
			var mySamuraiData = mySamurai.Data;

			add_exp = 0;

			for(int i = 0;i < add_command_exp.Length;i++)
			{
				add_command_exp[i] = 0;
			}

			for(int feedindex = 0;feedindex < feedSamurais.Length;feedindex++)
			{
				var feedSamurai = feedSamurais[feedindex];
				var feedSamuraiData = feedSamurai.Data;

				// サムライの同一IDチェック
				if(mySamuraiData.ID == feedSamuraiData.ID)
				{
					// Each same-ID feed adds one luck point, whatever its rarity. The parts bonus,
					// keyed on the feed's rarity, applies only when the target's rarity is already
					// at max.
					add_samurailuck +=1;

					if(mySamuraiData.IsRareMax)
					{
						add_frag += ConstData.getPartsBonus(feedSamuraiData.Rare);
					}
				}

				// Every feed samurai goes into the additive parameters, whatever its FeedType.
				add_additiveparam.feedSamurai(feedSamurai);

				// Normal samurai use the exp formula, and LevelupType1 to 5 add a fixed bonus
				// chosen by whether the elements match. A FeedType not listed adds no base exp.
				switch(feedSamuraiData.FeedType)
				{
				case eFeedType.None:
					// 通常のサムライ
					// 通常計算式（※計算結果・要マニュアル確認
					{
						// With, for instance, ExpExpression "ST_BaseExp+ST_Exp*SC_ElementBonus",
						// BaseExp 100, Exp 50 and element bonus 2, the string becomes "100+50*2"
						// before evaluation.
						var exp = feedSamurai.Exp;
						var elementbonus = ConstData.getElementBonus(mySamuraiData.Element == feedSamuraiData.Element);
						var weaponbonus = ConstData.getWeaponBonus( mySamuraiData.WeaponType == feedSamuraiData.WeaponType);

						var exp_expression = ConstData.ExpExpression;
						exp_expression = exp_expression.Replace("ST_BaseExp",feedSamuraiData.BaseExp.ToString());
						exp_expression = exp_expression.Replace("ST_Exp",exp.ToString());
						exp_expression = exp_expression.Replace("SC_ElementBonus",elementbonus.ToString());
						exp_expression = exp_expression.Replace("SC_WeaponBonus",weaponbonus.ToString());
						
						add_exp += cMath.EvaluateInteger(exp_expression);
					}
					break;
				case eFeedType.LevelupType1:
					add_exp += ConstData.getLevelupFeedBonusType1(mySamuraiData.Element == feedSamuraiData.Element);
					break;
				case eFeedType.LevelupType2:
					add_exp += ConstData.getLevelupFeedBonusType2(mySamuraiData.Element == feedSamuraiData.Element);
					break;
				case eFeedType.LevelupType3:
					add_exp += ConstData.getLevelupFeedBonusType3(mySamuraiData.Element == feedSamuraiData.Element);
					break;
				case eFeedType.LevelupType4:
					add_exp += ConstData.getLevelupFeedBonusType4(mySamuraiData.Element == feedSamuraiData.Element);
					break;
				case eFeedType.LevelupType5:
					add_exp += ConstData.getLevelupFeedBonusType5(mySamuraiData.Element == feedSamuraiData.Element);
					break;
				}
				
				// 必殺技
				for(int i = CommandActionBase;i < 7;i++)
				{
					var myCommandActionData = m_manager.getCommandActionData(mySamuraiData.getCommandAction(i));
					
					if(myCommandActionData.ID == eCommandAction.None)
					{
						// 自身の必殺技はなし
						continue;
					}

					if(mySamurai.getCommandAction(i,false) == eCommandAction.None)
					{
						// 自身の必殺技が無効
						continue;
					}

					// A Growth of 0 is replaced by 1, so the SS_CommandGrowth token never receives
					// 0.
					var myCommandGrowth = (myCommandActionData.Growth != 0)? myCommandActionData.Growth : 1;

					var matCommandMax = 7;
					if(feedSamuraiData.FeedType != eFeedType.None)
					{
						// レベルアップ素材の必殺技編集可能数は固定
						matCommandMax = 3;
					}

					switch(feedSamuraiData.FeedType)
					{
					case eFeedType.None:
						// 通常のサムライ
						// 通常計算式（※計算結果・要マニュアル確認
						{
							// The three match flags are ORed over every valid feed command, so one
							// matching command is enough to earn each bonus. commandExp sums the
							// Exp of those same commands. An element match also requires the
							// target's element to be something other than None.
							var isSameID = false;
							var isSameElement = false;
							var isSameAttackType = false;
							var commandExp = 0.0f;

							for(int j = CommandActionBase;j < matCommandMax;j++)
							{
								var tmpCommandIdData = m_manager.getCommandActionData(feedSamuraiData.getCommandAction(j));
								if(tmpCommandIdData.ID == eCommandAction.None)
								{
									// 必殺技は素材空
									continue;
								}
								
								if(feedSamurai.getCommandAction(j,false) == eCommandAction.None)
								{
									// 素材側の必殺技無効
									continue;
								}

								isSameElement |= (myCommandActionData.Element == tmpCommandIdData.Element) && (myCommandActionData.Element != eElement.None);
								isSameAttackType |= (myCommandActionData.AttackType == tmpCommandIdData.AttackType);
								isSameID |= (myCommandActionData.ID == tmpCommandIdData.ID);
								commandExp += feedSamurai.Command[j].Exp;
							}

							var command_expression = ConstData.CommandExpExpression;
							command_expression = command_expression.Replace("ST_CommandExp",commandExp.ToString());
							command_expression = command_expression.Replace("SC_IDBonus",ConstData.getCommandIDBonus(isSameID).ToString());
							command_expression = command_expression.Replace("SC_CommandElementBonus",ConstData.getCommandElementBonus(isSameElement).ToString());
							command_expression = command_expression.Replace("SC_CommandAttackTypeBonus",ConstData.getCommandTypeBonus(isSameAttackType).ToString());
							// The rarity bonus table is indexed by the feed's rarity cast to int.
							command_expression = command_expression.Replace("ST_RarityBonus",ConstData.CommandExpRarityBonus[(int)feedSamurai.Rare].ToString());
							command_expression = command_expression.Replace("SS_CommandGrowth",myCommandGrowth.ToString());

							// Each valid target slot gets its own evaluation of this same feed, so
							// one feed samurai can raise several slots at once.
							add_command_exp[i] += cMath.EvaluateInteger(command_expression);
						}
						break;

					// Command feed types add a fixed bonus to every valid target slot. The bonus
					// depends on whether the samurai's elements match, not on the command
					// elements.
					case eFeedType.CommandLevelupType1:
						add_command_exp[i] += ConstData.getCommandLevelupFeedBonusType1(mySamuraiData.Element == feedSamuraiData.Element);
						break;
					case eFeedType.CommandLevelupType2:
						add_command_exp[i] += ConstData.getCommandLevelupFeedBonusType2(mySamuraiData.Element == feedSamuraiData.Element);
						break;
					case eFeedType.CommandLevelupType3:
						add_command_exp[i] += ConstData.getCommandLevelupFeedBonusType3(mySamuraiData.Element == feedSamuraiData.Element);
						break;
					case eFeedType.CommandLevelupType4:
						add_command_exp[i] += ConstData.getCommandLevelupFeedBonusType4(mySamuraiData.Element == feedSamuraiData.Element);
						break;
					case eFeedType.CommandLevelupType5:
						add_command_exp[i] += ConstData.getCommandLevelupFeedBonusType5(mySamuraiData.Element == feedSamuraiData.Element);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Sums a cost for each feed samurai and then applies an optional campaign discount. Normal
		/// feeds use CostExpression1 with base cost, exp, element bonus and weapon bonus. Every
		/// other FeedType uses CostExpression2 with base cost and element bonus only.
		/// </summary>
		public int getSamuraiLevelupCost(cSamurai mySamurai, cSamurai[] feedData, bool campaign)
		{
			int allcost = 0;
			
			var mySamuraiData = mySamurai.Data;
			
			foreach(var feedSamurai in feedData)
			{
				switch(feedSamurai.Data.FeedType)
				{
				case eFeedType.None:
				{
					// 通常の素材
					var basecost = ConstData.getCompositeCost(feedSamurai.Rare,feedSamurai.Data.FeedType);
					var elementbonus = ConstData.getElementBonus(mySamuraiData.Element == feedSamurai.Element);
					var weaponbonus = ConstData.getWeaponBonus( mySamuraiData.WeaponType == feedSamurai.WeaponType);

					var exp_expression = ConstData.CostExpression1;
					exp_expression = exp_expression.Replace("ST_BaseCost",basecost.ToString());
					exp_expression = exp_expression.Replace("ST_Exp",feedSamurai.Exp.ToString());
					exp_expression = exp_expression.Replace("SC_ElementBonus",elementbonus.ToString());
					exp_expression = exp_expression.Replace("SC_WeaponBonus",weaponbonus.ToString());
		
					allcost += cMath.EvaluateInteger(exp_expression);
					break;
				}
				default:
				{
					// レベルアップ専用素材
					var basecost = ConstData.getCompositeCost(feedSamurai.Rare,feedSamurai.Data.FeedType);
					var elementbonus = ConstData.getElementBonus(mySamuraiData.Element == feedSamurai.Element);
					
					var exp_expression = ConstData.CostExpression2;
					exp_expression = exp_expression.Replace("ST_BaseCost",basecost.ToString());
					exp_expression = exp_expression.Replace("SC_ElementBonus",elementbonus.ToString());
		
					allcost += cMath.EvaluateInteger(exp_expression);
					break;
				}
				}
			}

			//合成割引
			{
				if(campaign)
				{
					// When campaign is true, the discount applies only if open campaign data for
					// eCampaignType.No012 is found. Its first parameter is read as a percentage.
					var data = cGameManager.GetInstance().ParamManager.ManagementData.getOpenCampaignData(eCampaignType.No012);

					// 武器合成を安くする
					if(data != null)
					{
						// Integer math multiplies before dividing. For example, allcost 1050 with
						// parameter 20 gives 1050*20/100 = 210 off, so the cost becomes 840. Any
						// fraction of the discount is truncated.
						allcost -= allcost * data.getParam(0) / 100;
					}
				}
			}

			return allcost;
		}

		/// <summary>
		/// BaseRarityParam receives the rarity-up cost for the samurai's own rarity. Then each of
		/// five RarityUpFeedId slots fills its own token from GetMaterialParam: the cost for that
		/// feed's rarity, or the literal 1 for an empty slot. lResult serves as scratch until the
		/// final evaluation, and RarityUpFeedId needs at least five entries.
		/// </summary>
		public int getRareUpCost(cSamurai sam)
		{
			int lResult = 0;

			var formula = ConstDataRarity.RarityUpCostEval;

			// 本体にかかるコスト
			lResult = ConstData.getRarityUpCost(sam.Rare);

			// 本体コストをセット
			formula = formula.Replace("BaseRarityParam",lResult.ToString());

			// 素材にかかるコスト
			for (int lIndex = 0;lIndex < 5;++lIndex)
			{
				eSamurai lSamuraiID = sam.Data.RarityUpFeedId[lIndex];
				if (eSamurai.None != lSamuraiID)
				{
					cSamuraiData lSamuraiData = m_manager.getSamuraiData(lSamuraiID);
					lResult = ConstData.getRarityUpCost(lSamuraiData.Rare);
				}
				else
				{
					lResult = 1;
				}
				formula = formula.Replace(ConstDataRarity.GetMaterialParam(lIndex),lResult.ToString());
			}

			Debug.Log(formula);
			lResult = cMath.EvaluateInteger(formula);
			return lResult;
		}

		/// <summary>
		/// Waits for compositeSamuraiRarity and then one more frame. It stores no result, so the
		/// outcome is read afterwards through getSynthSamurai.
		/// </summary>
		public IEnumerator synthEvolution(cSamurai sam,uint[] mat,int cost)
		{
			cGameServer server = m_manager.GameServer;

			yield return cGameManager.StartCoroutine(server.compositeSamuraiRarity(sam,mat,cost));

			yield return null;
		}

		/// <summary>
		/// Reads the server's current ResponseCode, so the answer reflects the most recent request
		/// made on it. Returns null when that request was not OK.
		/// </summary>
		public cSamurai getSynthSamurai()
		{
			cGameServer server = m_manager.GameServer;

			if(server.ResponseCode == eApiResponseCode.OK)
			{
				return server.getLastSamuraiComposited();
			}

			return null;
		}

		/// <summary>
		/// Preview only: beforeData, work and afterData are each built with new cSamurai(mySamurai,
		/// false). Gains are computed against work and applied to afterData in order: exp,
		/// commands, additives, luck, parts, then level.
		/// </summary>
		public void calcSamuraiLevelup(cSamurai mySamurai,cSamurai[] feedData,out cSamurai beforeData,out cSamurai afterData,out bool isMax)
		{
			var mySamuraiData = mySamurai.Data;
			beforeData = new cSamurai(mySamurai,false);

			var work = new cSamurai(mySamurai,false);
			afterData = new cSamurai(mySamurai,false);

			var add_frag = 0;
			var add_exp = 0;
			var add_samurailuck = 0;
			// Sized 7 so that slot indices can be used directly. Only indices 2 to 6 are ever
			// filled.
			var add_command_exp = new int[7];
			var add_additiveparam = new cSamuraiAdditiveParam(work.Data);

			//
			// 経験値計算
			//
			calcSamuraiAddExp(work,feedData,ref add_exp,ref add_command_exp,ref add_samurailuck,ref add_frag,add_additiveparam);
			
			//
			// あとは適用
			//
			
			// ステータス
			afterData.Exp += add_exp;

			// 必殺技
			for(int i = CommandActionBase;i < 7;i++)
			{
				// Each command level is recomputed from its new total exp.
				var command = afterData.Command[i];
				
				command.Exp += add_command_exp[i];
				command.Level = ExpTable.getCommandLevelFromExp(command.Exp);
			}

			// 加算値
			afterData.Additive.add(add_additiveparam);

			// Luck first gets the same-ID feed count. Further down it also gets one point for each
			// parts level gained, so a parts level going from 2 to 3 adds one more.
			afterData.SamuraiLuck += add_samurailuck;

			int currentPartsLevel = afterData.SamuraiPartsLevel;

			// パーツ枚数
			afterData.SamuraiPartsCount += add_frag;
			afterData.SamuraiPartsLevel = ExpTable.getSamuraiPartsLevelFromCount(afterData.SamuraiPartsCount,afterData.Rare);
			
			add_samurailuck = afterData.SamuraiPartsLevel - currentPartsLevel;
			afterData.SamuraiLuck += add_samurailuck;

			// レベル
			afterData.Level = ExpTable.getSamuraiLevelFromExp(afterData.Exp,mySamuraiData.Rare,afterData.SamuraiPartsLevel);

			// At max level, exp is reset to the exact exp for that level. This is what lets isMax
			// detect lost exp.
			if(ExpTable.isSamuraiLevelMax(afterData.Level,mySamuraiData.Rare,afterData.SamuraiPartsLevel))
			{
				// 最大値
				afterData.Exp = ExpTable.getSamuraiExpFromLevel(afterData.Level,mySamuraiData.Rare,afterData.SamuraiPartsLevel);
			}

			// HP再計算
			afterData.initializeHP();

			// True when exp was gained but not all of it was kept. For example, before 900, gain
			// 300, and exp for max level 1000 leaves afterData.Exp at 1000. The stored gain is
			// then 100, which differs from 300, so isMax is true.
			isMax = ((add_exp > 0) && (add_exp != afterData.Exp - beforeData.Exp));
		}

		/// <summary>
		/// Applies only the parts part of calcSamuraiLevelup: a new count, a parts level from it,
		/// and one luck per level gained. afterData is the work object itself, separate from
		/// beforeData.
		/// </summary>
		public void calcSamuraiRankUp(cSamurai mySamurai,int add_frag,out cSamurai beforeData,out cSamurai afterData)
		{
			beforeData = new cSamurai(mySamurai,false);
			var work = new cSamurai(mySamurai,false);
			
			// Holds the old parts level until the difference is taken below.
			var add_samurailuck = work.SamuraiPartsLevel;
			
			// パーツ枚数
			work.SamuraiPartsCount += add_frag;
			work.SamuraiPartsLevel = ExpTable.getSamuraiPartsLevelFromCount(work.SamuraiPartsCount,work.Rare);
			
			add_samurailuck = work.SamuraiPartsLevel - add_samurailuck;
			work.SamuraiLuck += add_samurailuck;
			
			afterData = work;
		}

		/// <summary>
		/// Changes player directly: adds exp, clamps it to PlayerExpMax and stores it. If the total
		/// reaches the threshold for the current level, the level rises by only one, even when the
		/// exp would cover several. Example: level 5, exp 80, add 50, threshold 120 gives 130 ≥
		/// 120, so level 6 with exp 130 kept as a total. At max level nothing changes and false is
		/// returned.
		/// </summary>
		public bool checkPlayerLevel(cPlayer player,int exp)
		{
			var expTable = ExpTable;
			
			if(expTable.PlayerLevelMax > player.Level)
			{
				exp += player.Exp;
				
				if(exp > expTable.PlayerExpMax)
				{
					exp = expTable.PlayerExpMax;
				}
				
				player.Exp = exp;
				
				if(exp >= expTable.getPlayerExpCurrentMax(player.Level))
				{
					// レベルアップ
					player.Level += 1;
					return true;
				}
			}

			return false;
		}

		// 武器レベルアップ判定
		public bool checkWeaponLevel(cWeapon weapon,int exp)
		{
			var expTable = ExpTable;
			
			if(expTable.WeaponLevelMax > weapon.Level)
			{
				exp += weapon.Exp;
				
				if(exp > expTable.WeaponExpMax)
				{
					exp = expTable.WeaponExpMax;
				}
				
				weapon.Exp = exp;
				
				if(exp >= expTable.getWeaponExpCurrentMax(weapon.Level))
				{
					// レベルアップ
					weapon.Level += 1;
					return true;
				}
			}

			return false;
		}

		// 武器合成コスト計算
		public int calcWeaponLevelupCost(cWeapon[] feedWeaponList)
		{
			int matLevelSum = 0;			// 素材合計レベル
			int retValue = 0;				// 返却する合成コスト

			// 素材のレベル合計値を算出
			foreach (var feedWeapon in feedWeaponList)
			{
				matLevelSum += feedWeapon.Level;
			}
			// 合成コスト計算
			retValue = 100 + (matLevelSum * matLevelSum / MaxMaterial);

			return retValue;
		}

		//
		// かくしゅかごうよう
		//
		public enum eFragState
		{
			None,
			FragAdd,
			RankUp,
		}

		/// <summary>
		/// Looks only at the parts-category item whose ID equals the samurai's own parts ID and
		/// requires its Count to be above 0. Element and almighty parts are not counted here,
		/// unlike in CheckRankupEnable. A null samurai, max parts level or a current max of 0 all
		/// give false.
		/// </summary>
		public bool CanFragAdd(cSamurai sam)
		{
			if(sam == null)
			{
				return false;
			}
			
			if(sam.isSamuraiPartsLevelMax())
			{
				// かいほうずみ
				return false;
			}
			
			if(sam.SamuraiPartsCurrentMax == 0)
			{
				return false;
			}

			var items = m_player.ItemList.getCategoryList(eItemCategory.Parts);
			foreach (var item in items)
			{
				if (item.ID == (uint)sam.SamuraiParts)
				{
					return 0 < item.Count;
				}
			}
			return false;
		}

		/// <summary>
		/// ランクアップ可能かを確認する（素材をすべてそろえているか）
		/// </summary>
		public static bool CheckRankupEnable(cSamurai sam)
		{
			// 進化材料獲得済みは機能制限のリンクにより
			if (sam.HasMatrial)
			{
				return false;
			}
			var param_manager = cGameManager.GetInstance().ParamManager;
			// パーツは同じでも属性が違う時があるため素材分配はすべて見れるように
			eSamuraiParts lSamuraPartsID = sam.SamuraiParts;
			eSamuraiParts lSamPartsElemID = eSamuraiParts.None;
			eSamuraiParts lSamPartsAlmID = eSamuraiParts.None;
			// Scans parts data IDs 0 to 400. Each of the two IDs is overwritten by later matches
			// until both are non-None, and the loop stops at the first index where both are set.
			// StartFragAdd repeats this same scan.
			for (int lIndex = 0;lIndex < 401;++lIndex)
			{
				cSamuraiPartsData lamPartsData = param_manager.getSamuraiPartsData((eSamuraiParts) lIndex);
				if (lamPartsData.Element == sam.Element)
				{
					lSamPartsElemID = lamPartsData.ID;
				}
				else if (lamPartsData.Element == eElement.Almighty)
				{
					lSamPartsAlmID = lamPartsData.ID;
				}
				if (eSamuraiParts.None != lSamPartsElemID && eSamuraiParts.None != lSamPartsAlmID)
				{
					break;
				}
			}

			int lTotalCount = 0; 
			if (eSamuraiParts.None != lSamuraPartsID)
			{
				var lItem = param_manager.Player.ItemList.find(lSamuraPartsID);
				if (null != lItem)
				{
					lTotalCount += lItem.Count;
				}
			}

			if (eSamuraiParts.None != lSamPartsElemID)
			{
				var lItem = param_manager.Player.ItemList.find(lSamPartsElemID);
				if (null != lItem)
				{
					lTotalCount += lItem.Count;
				}
			}

			if (eSamuraiParts.None != lSamPartsAlmID)
			{
				var lItem = param_manager.Player.ItemList.find(lSamPartsAlmID);
				if (null != lItem)
				{
					lTotalCount += lItem.Count;
				}
			}

			int lCanUseCount = sam.SamuraiPartsCurrentMax;
			int lNeedCount = lCanUseCount - sam.SamuraiPartsCurrentCount;  // このサムライにたりない素材
			// The 0 < lNeedCount test makes a samurai whose parts are already full return false.
			return 0 < lNeedCount && lNeedCount <= lTotalCount;
		}

		/// <summary>
		/// Ignored while a request is running. Otherwise opens a session, resolves the three parts
		/// items as CheckRankupEnable does, and snapshots m_FragMax and m_FragRemain. The confirm
		/// flag and the reserve are both reset.
		/// </summary>
		public void StartFragAdd(cSamurai sam)
		{
			if(FragAddBusy)
			{
				return;
			}
			
			cGameParamManager param_manager = cGameManager.GetInstance().ParamManager;
			
			// かくしゅの場合
			m_FragSam = sam;
			m_FragItem = m_ElementFragItem = m_AlmightyFragItem = null;
			m_FragAddConfirmYes = false;
			
			eSamuraiParts frag_id = m_FragSam.SamuraiParts;
			eSamuraiParts elementFragID = eSamuraiParts.None;
			eSamuraiParts almightyFragID = eSamuraiParts.None;
			
			for (int i = 0;i < 401;++i )
			{
				cSamuraiPartsData partsdata = param_manager.getSamuraiPartsData((eSamuraiParts)i);
				
				if(partsdata.Element == m_FragSam.Element)
				{
					elementFragID = partsdata.ID;
				}
				else if(partsdata.Element == eElement.Almighty)
				{
					almightyFragID = partsdata.ID;
				}
				
				if(elementFragID != eSamuraiParts.None && almightyFragID != eSamuraiParts.None)
				{
					break;
				}
			}
			
			m_FragItem = m_player.ItemList.find(frag_id);
			if(m_FragItem == null)
			{
				m_FragItem = new cItem(eItemCategory.Parts,(uint)frag_id,0);
			}
			
			m_ElementFragItem = m_player.ItemList.find(elementFragID);
			if(m_ElementFragItem == null)
			{
				m_ElementFragItem = new cItem(eItemCategory.Parts,(uint)elementFragID,0);
			}
			
			m_AlmightyFragItem = m_player.ItemList.find(almightyFragID);
			if(m_AlmightyFragItem == null)
			{
				m_AlmightyFragItem = new cItem(eItemCategory.Parts,(uint)almightyFragID,0);
			}
			
			m_ReserveUseFragCount = 0;
			m_FragMax = m_FragSam.SamuraiPartsCurrentMax;
			m_FragRemain = m_FragMax - m_FragSam.SamuraiPartsCurrentCount;
		}


		/// <summary>
		/// Current parts count plus the reserved count, or 0 when no session is open.
		/// </summary>
		public int FragCount
		{
			get
			{
				if(m_FragSam == null)
				{
					return 0;
				}
				
				return m_ReserveUseFragCount + m_FragSam.SamuraiPartsCurrentCount;
			}
		}

		public cItem FragItem
		{
			get
			{
				if(m_FragSam == null)
				{
					return null;
				}

				return m_FragItem;
			}
		}

		public cItem ElementFragItem
		{
			get
			{
				if(m_FragSam == null)
				{
					return null;
				}

				return m_ElementFragItem;
			}
		}

		public cItem AlmightyFragItem
		{
			get
			{
				if(m_FragSam == null)
				{
					return null;
				}

				return m_AlmightyFragItem;
			}
		}

		public bool FragAddConfirmYes
		{
			get
			{
				return m_FragAddConfirmYes;
			}
			set
			{
				m_FragAddConfirmYes = value;
			}
		}

		// 0.0 〜 1.0
		public float FragRatio
		{
			get
			{
				if(m_FragSam == null)
				{
					return 0.0f;
				}

				if(m_FragMax == 0)
				{
					return 1.0f;
				}

				return (float)FragCount / (float)m_FragMax;
			}
		}

		/// <summary>
		/// Shortfall minus reserve, clamped so it never drops below 0.
		/// </summary>
		public int FragRemain
		{
			get
			{
				if(m_FragSam == null)
				{
					return 0;
				}

				var remain = m_FragRemain - m_ReserveUseFragCount;
				
				if(remain <= 0)
				{
					return 0;
				}
				
				return remain;
			}
		}

		/// <summary>
		/// A null m_FragItem means no session. Otherwise the combined stock of all three items must
		/// cover the remaining shortfall, and that shortfall must be positive.
		/// </summary>
		public bool CanRankup
		{
			get
			{
				// 使用パーツを内部保持してないので、現在使用可能なのがランクアップ限界枚数まで届いているか
				if (null == m_FragItem)
				{
					return false;
				}

				var lTotalParts = m_FragItem.Count + m_ElementFragItem.Count + m_AlmightyFragItem.Count;
				return lTotalParts >= m_FragRemain && 0 < m_FragRemain;
			}
		}

		/// <summary>
		/// Reserves exactly the remaining shortfall and ends the session without continuing, so the
		/// session state is cleared afterwards.
		/// </summary>
		public IEnumerator Rankup()
		{
			if (CanRankup == false)
			{
				yield break;
			}
			m_ReserveUseFragCount = m_FragRemain;
			yield return cGameManager.StartCoroutine(EndFragAdd());
		}

		/// <summary>
		/// FragState is cleared before the request and set again by ProcFragAdd. With bContinue the
		/// session restarts on the same samurai, so items and the shortfall are re-read from its
		/// updated values. Resetting the reserve here also covers the paths where ProcFragAdd exits
		/// early.
		/// </summary>
		public IEnumerator EndFragAdd(bool bContinue = false)
		{
			m_FragState = eFragState.None;
			
			yield return cGameManager.StartCoroutine(ProcFragAdd());
			
			if(bContinue)
			{
				StartFragAdd(m_FragSam);
			}
			else
			{
				m_FragSam = null;
				m_FragItem = null;
				m_ElementFragItem = null;
			}

			m_ReserveUseFragCount = 0;
		}

		/// <summary>
		/// Waits while busy, then does nothing if no parts are reserved or the combined stock is
		/// short. Parts are taken from the own item first, then the element item, and almighty
		/// parts cover the rest. Example: reserve 5 with own 2, element 1 and almighty 4 gives 2, 1
		/// and 2.
		/// </summary>
		private IEnumerator ProcFragAdd()
		{
			while(FragAddBusy)
			{
				yield return null;
			}

			if(m_ReserveUseFragCount == 0)
			{
				yield break;
			}

			if(m_FragItem.Count + m_ElementFragItem.Count + m_AlmightyFragItem.Count < m_ReserveUseFragCount)
			{
				yield break;
			}

			m_FragAddBusy = true;
			
			cGameServer server = m_manager.GameServer;
			
			m_FragSamOld = new cSamurai(m_FragSam,false);
			
			// リクエストパラメータ送信
			m_FragState = eFragState.None;
			
			// アイテム消費数を分配
			int usecount_fragitem = 0;
			int usecount_elefragitem = 0;
			int usecount_almfragitem = 0;
			
			// 各属性パーツを優先的に使用する
			usecount_fragitem = (m_FragItem.Count >= m_ReserveUseFragCount) ? m_ReserveUseFragCount : m_FragItem.Count;
			var remain = m_ReserveUseFragCount - usecount_fragitem;
			if(0 < remain)
			{
				usecount_elefragitem = (m_ElementFragItem.Count >= remain) ? remain : m_ElementFragItem.Count;
				remain -= usecount_elefragitem;
				usecount_almfragitem = (0 >= remain)? 0 : remain;
			}
			
			yield return cGameManager.StartCoroutine(server.compositeSamuraiParts(m_FragSam
			                                               ,m_FragItem,usecount_fragitem
			                                               ,m_ElementFragItem,usecount_elefragitem
			                                               ,m_AlmightyFragItem,usecount_almfragitem));
			// 結果
			m_FragState = eFragState.FragAdd;
			
			//時間的な問題から直接比較
			if(m_FragSamOld.SamuraiPartsLevel != m_FragSam.SamuraiPartsLevel)
			{
				m_FragState = eFragState.RankUp;
			}
			
			m_ReserveUseFragCount = 0;
			m_FragAddBusy = false;
		}

		public bool FragAddBusy
		{
			get
			{
				return m_FragAddBusy;
			}
		}

		public eFragState FragState
		{
			get
			{
				return m_FragState;
			}
		}

		//
		// そうびがごうよう
		//
		public static cCompositeMaterials getEquipMaterials(eEquipItem id)
		{
			cGameParamManager param_manager = cGameManager.GetInstance().ParamManager;
			
			cEquipItemData data = param_manager.getEquipItemData(id);
			
			return data.Materials;
		}

		/// <summary>
		/// Counts the non-None entries among the first four material slots.
		/// </summary>
		public static int getEquipMaterialsNum(eEquipItem id)
		{
			int num = 0;
			
			cCompositeMaterials materials = getEquipMaterials(id);

			for(int i = 0;i < 4;i++)
			{
				if(materials.getItem(i) != eMaterialItem.None)
				{
					num ++;
				}
			}

			return num;
		}
		/// <summary>
		/// Returns false if any of the four material slots holds eMaterialItem.No081.
		/// </summary>
		public static bool canMaterialCompose(eEquipItem id)
		{
			cGameParamManager param_manager = cGameManager.GetInstance().ParamManager;
			cEquipItemData data = param_manager.getEquipItemData(id);

			bool setFlg = true;
			for(int i = 0;i < 4;i++)
			{
				if (data.Materials.getItem(i) == eMaterialItem.No081)
				{
					setFlg = false;
					break;
				}
			}

			return setFlg;
		}
		/// <summary>
		/// Shared by makeEquipItem, setEquipItem, both setEquipItemAll overloads and gradeUp. Each
		/// resets it to false first, so it reflects only the latest of them.
		/// </summary>
		public bool EquipResult
		{
			get
			{
				return m_EquipResult;
			}
		}

		/// <summary>
		/// Checks money against calcEquipSynthCost and materials.check() before sending. Either
		/// failure ends the coroutine without a request.
		/// </summary>
		public IEnumerator makeEquipItem(eEquipItem id)
		{
			m_EquipResult = false;
			
			// 合成コスト
			int cost = calcEquipSynthCost(id);
			cGameParamManager param_manager = cGameManager.GetInstance().ParamManager;
			if(param_manager.Player.Money < cost)
			{
				yield break;
			}
			
			cEquipItemData data = param_manager.getEquipItemData(id);
			if(!data.Materials.check())
			{
				yield break;
			}

			cGameManager manager = cGameManager.GetInstance();

			cGameServer server = manager.ParamManager.GameServer;
			
			yield return cGameManager.StartCoroutine(server.createEquipItem(id));
			
			if(server.ResponseCode == eApiResponseCode.OK)
			{
				m_EquipResult = true;
			}
		}

		/// <summary>
		/// The equip data Price replaces EI_cost in the create-cost expression, which is then
		/// evaluated.
		/// </summary>
		public static int calcEquipSynthCost(eEquipItem id)
		{
			cGameParamManager param_manager = cGameManager.GetInstance().ParamManager;
			
			cEquipItemData data = param_manager.getEquipItemData(id);
			
			string expression = param_manager.ConstantsEquipItemData.CreateCostExpression;
			
			expression = expression.Replace("EI_cost",data.Price.ToString());
			
			return cMath.EvaluateInteger(expression);
		}

		/// <summary>
		/// The cost is looked up by how many equip compositions the samurai already has.
		/// </summary>
		public int calcEquipCost(cSamurai sam)
		{
			int result = 0;
			
			result = ConstData.getEquipCompCost(sam.EquipCompCount);
			
			return result;
		}

		/// <summary>
		/// Returns the Zeney of the kunoichi's grade data.
		/// </summary>
		public int calcEquipCost(cKunoichi kuno)
		{
			cGameParamManager param_manager = cGameManager.GetInstance().ParamManager;

			// チップ交換コスト
			var kunoichigradedata = param_manager.getKunoichiGradeData(kuno);
			return kunoichigradedata.Zeney;
		}

		/// <summary>
		/// Returns false for a negative slot, a slot already holding an equipped item, or a slot
		/// with no planned item. In those early cases item keeps the caller's value. Otherwise item
		/// is set to the player's Equip item for the planned id, and true requires a non-zero
		/// count.
		/// </summary>
		public static bool canEquip( cSamurai sam, int slot, ref cItem item)
		{
			if(slot < 0)
			{
				return false;
			}

			eEquipItem id = eEquipItem.None;

			// 装備可能かどうか判定する
			{
				// 装備中
				id = sam.getEquipItem(slot,true);

				if(id != eEquipItem.None)
				{
					return false;
				}
			}

			// 装備する
			{
				// 装備予定
				id = sam.getEquipItem(slot,false);
				
				if(id == eEquipItem.None)
				{
					return false;
				}
			}

			item = null;

			if(sam == null)
			{
				return false;
			}

			// 装備品品切れ
			item = cGameManager.GetInstance().ParamManager.Player.ItemList.find(eItemCategory.Equip,(uint)id);
			
			if(item == null)
			{
				return false;
			}
			else if(item.Count == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The two delegates let samurai and kunoichi share this check over six slots;
		/// checkEquipItem marks slots to skip. Slots beyond the owned stock of their item must be
		/// crafted. Returns false when nothing is needed or a material runs short; otherwise
		/// needMoney is the total crafting cost. Player money is not compared here.
		/// </summary>
		public static bool canEquipAll(Func<int, eEquipItem> getEquipItem, Func<int, bool> checkEquipItem, out int needMoney)
		{
			var param_manager = cGameManager.GetInstance().ParamManager;

			int all = 0;
			needMoney = all;

			// 戻しやすいように素材系データを取っておく
			var listBefore = new List<cItem>();
			var listBeforeMat = new List<cCompositeMaterials>();

			// 空参照をしないように配列化しておく
			eEquipItem[] allEquipItem = Enumerable.Range(0, 6)
				.Select(slot => getEquipItem(slot))
					.ToArray();

			// 持っていないといけないアイテム数
			var needItemsCount = new Dictionary<eEquipItem, int>();

			// 材料数一覧
			var materialCount = new Dictionary<eMaterialItem, int>();

			// 必要項目たち
			var synthMaterial = new Dictionary<int, cMaterialsInfo>();
	
			// Records the owned count once for each distinct item, even when several slots want
			// the same item.
			for ( int slot = 0 ; slot < allEquipItem.Length ; slot++ ) {

				// これは拾わなくていいので無視
				if ( checkEquipItem(slot) == true ) {
					continue;
				}

				var item = allEquipItem[slot];
				
				if ( needItemsCount.ContainsKey(item) == true ) {
					continue;
				}

				var dataE = param_manager.Player.ItemList.find(item);
				var count = ( dataE == null ? 0 : dataE.Count );

				needItemsCount.Add(item, count);
			}

			if ( needItemsCount.Count == 0 ) {
				return false;
			}

			for ( int slot = 0; slot < allEquipItem.Length ; slot++ ) {
				var item = allEquipItem[ slot ];

				if ( checkEquipItem(slot) == true ) {
					continue;
				}
			
				// 在庫足りねぇ
				if ( --needItemsCount[item] < 0 ) {
					
					// Stock for this item has gone negative. Example: two slots want item A and
					// one is owned, so the first slot uses it and the second must be crafted.
					var materials = cSynthUtil.getEquipMaterials(item);
					var m = new cMaterialsInfo( cSynthUtil.calcEquipSynthCost(item), materials);

					// 合成に使う素材情報取得
					synthMaterial.Add(slot, m);

					// Owned counts are loaded once for each distinct material across all slots to
					// be crafted.
					for ( int index=0;index < 4 ; ++index ) {
						var itemKey = materials.getItem( index );
							
						if ( itemKey == eMaterialItem.None ) {
							continue;
						}
						if ( materialCount.ContainsKey( itemKey ) == true ) {
							continue;
						}
						var data = param_manager.Player.ItemList.find(itemKey);
						var count = ( data == null ? 0 : data.Count );
						materialCount.Add(itemKey , count);
					}
				}
				else {
					listBefore.Add( param_manager.Player.ItemList.find(item) );
				}
			}

			var bacup = new Dictionary<eMaterialItem, int >();

			foreach ( var material in synthMaterial ) {
				// 在庫の素材が不足しているのでNG。
				var isSuccess = true;
				bacup.Clear();
				
				materialCount.ForEach( x => bacup.Add( x.Key, x.Value ) );

				for ( int index = 0 ; index < 4 ; ++index ) {
					var key = material.Value.materials.getItem( index );
					var count = material.Value.materials.getCount( index );

					if ( key == eMaterialItem.None ) {
						continue;
					}

					// Deductions add up across slots, so two crafts that share a material need the
					// combined amount. With 3 each needed and 5 owned, the second goes to -1 and
					// the check fails.
					materialCount[key] -= count;
					if ( materialCount[key] < 0 ) {
						return false;
					}
				}

				if ( isSuccess ) {
					all += cSynthUtil.calcEquipSynthCost( allEquipItem[ material.Key ] );
					listBeforeMat.Add( material.Value.materials );
				}
				else {
					materialCount.Clear();
					bacup.ForEach( x => materialCount.Add(x.Key, x.Value ) );
				}
			}

			// The sum is 0 when every wanted item is already owned, yet the result is still true.
			needMoney = all;
			return true;
		}

		/// <summary>
		/// True when the slot holds an equipped item. A negative slot gives false.
		/// </summary>
		public static bool checkEquipped(cSamurai sam, int slot)
		{
			if( slot < 0 )
			{
				return false;
			}
			
			eEquipItem id = sam.getEquipItem(slot,true);
			
			if(id != eEquipItem.None)
			{
				return true;
			}
			
			return false;
		}
		/// <summary>
		/// The planned item must exist, the player must afford calcEquipSynthCost, and
		/// materials.check() must pass.
		/// </summary>
		public static bool canSynthEquip(cSamurai sam,int slot)
		{
			cGameParamManager param_manager = cGameManager.GetInstance().ParamManager;

			if(slot < 0)
			{
				return false;
			}

			eEquipItem id = sam.getEquipItem(slot,false);
			if(id == eEquipItem.None)
			{
				return false;
			}

			cPlayer player = param_manager.Player;

			int money = player.Money; // 所持zeny
			int cost = calcEquipSynthCost(id);	// 合成コスト
			
			cCompositeMaterials materials = getEquipMaterials(id);

			// コストをチェック
			if(money < cost || !materials.check())
			{
				return false;

			}

			return true;
		}

		/// <summary>
		/// canEquip supplies the owned item for the slot, and that item is what gets sent to the
		/// server.
		/// </summary>
		public IEnumerator setEquipItem(cSamurai sam,int slot,eEquipItem id)
		{
			m_EquipResult = false;
			cItem item = null;
			if(!canEquip(sam,slot,ref item))
			{
				yield break;
			}

			if(item == null)
			{
				yield break;
			}

			cGameParamManager param_manager = cGameManager.GetInstance().ParamManager;
			
			cGameServer server = param_manager.GameServer;
			
			yield return cGameManager.StartCoroutine(server.setSamuraiEquipItem(sam,item,slot));
						
			if(server.ResponseCode == eApiResponseCode.OK)
			{
				m_EquipResult = true;
			}
		}
		/// <summary>
		/// With isCheck, the needMoney argument is overwritten by canEquipAll's result. Planned
		/// items come from getEquipItem(slot, false), and already-equipped slots are skipped.
		/// Without it, the caller's needMoney is sent unchanged.
		/// </summary>
		public IEnumerator setEquipItemAll(cSamurai sam, bool isCheck = true, int needMoney = 0)
		{
			m_EquipResult = false;
			if ( isCheck == true ) {
				if ( canEquipAll(
						slot => sam.getEquipItem(slot, false),
						slot => sam.getEquipItem(slot, true) != eEquipItem.None,
						out needMoney) == false ) {
					yield break;
				}
			}
			cGameParamManager param_manager = cGameManager.GetInstance().ParamManager;
			
			cGameServer server = param_manager.GameServer;
			
			yield return cGameManager.StartCoroutine(server.setSamuraiEquipItemAll(sam, needMoney));
						
			if(server.ResponseCode == eApiResponseCode.OK)
			{
				m_EquipResult = true;
			}
		}

		/// <summary>
		/// Returns the first slot whose planned item is id and has nothing equipped, or -1 when
		/// there is none.
		/// </summary>
		private int getEquipSlot(cSamurai sam, eEquipItem id)
		{
			for(int i = 0;i < 6;i++)
			{
				var data = sam.getEquipItem(i , false);

				if(data == id)
				{
					if( sam.getEquipItem(i , true) != eEquipItem.None )
					{
						continue;
					}
					
					return i;
				}
			}

			// ない
			return -1;
		}

		/// <summary>
		/// Returns false for a negative slot, a null kuno, or when kuno.IsEquipAccessory(slot) is
		/// true. Otherwise the player must own at least one of the slot's item.
		/// </summary>
		public static bool canEquip(cKunoichi kuno, int slot)
		{
			if(slot < 0)
			{
				return false;
			}
			
			if(kuno == null)
			{
				return false;
			}

			if(kuno.IsEquipAccessory(slot))
			{
				return false;
			}
			
			eEquipItem id = kuno.getEquipItem(slot);
			
			cItem item = null;
			
			cGameParamManager param_manager = cGameManager.GetInstance().ParamManager;
			item = param_manager.Player.ItemList.find(eItemCategory.Equip,(uint)id);
			
			if(item == null)
			{
				return false;
			}
			
			if(item.Count == 0)
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Same as the samurai overload, except that slots where IsEquipAccessory is true are
		/// skipped.
		/// </summary>
		public IEnumerator setEquipItemAll(cKunoichi kuno, bool isCheck = true, int needMoney = 0)
		{
			m_EquipResult = false;
			if ( isCheck == true ) {
				if ( canEquipAll(
						slot => kuno.getEquipItem(slot),
						slot => kuno.IsEquipAccessory(slot),
						out needMoney) == false ) {
					yield break;
				}
			}
			
			cGameParamManager param_manager = cGameManager.GetInstance().ParamManager;
			
			cGameServer server = param_manager.GameServer;
			
			yield return cGameManager.StartCoroutine(server.setKunoichiEquipItemAll(kuno, needMoney));
			
			if(server.ResponseCode == eApiResponseCode.OK)
			{
				m_EquipResult = true;
			}
		}


		/// <summary>
		/// Same money and material check as the samurai overload, using the kunoichi's slot item.
		/// </summary>
		public static bool canSynthEquip(cKunoichi kuno,int slot)
		{
			cGameParamManager param_manager = cGameManager.GetInstance().ParamManager;

			if(slot < 0)
			{
				return false;
			}
			
			eEquipItem id = kuno.getEquipItem(slot);
			if(id == eEquipItem.None)
			{
				return false;
			}
			
			cPlayer player = param_manager.Player;
			
			int money = player.Money; // 所持zeny
			int cost = calcEquipSynthCost(id);	// 合成コスト
			
			cCompositeMaterials materials = getEquipMaterials(id);
			
			// コストをチェック
			if(money < cost || !materials.check())
			{
				return false;
				
			}
			
			return true;
		}

		/// <summary>
		/// Needs the composition count to be below EquipCompCountMax and isEquipComp to be true.
		/// </summary>
		public bool canGradeUp(cSamurai sam)
		{
			// ここではzenyのチェックはしておらず、呼び出し元で十分にチェックすること

			var count = sam.EquipCompCount;

			if(count >=  sam.EquipCompCountMax)
			{
				// 限界でないか
				return false;
			}
			
			if(!sam.isEquipComp)
			{
				// 装備が合成可能か
				return false;
			}

			return true;
		}

		private bool m_EquipResult = false;

		/// <summary>
		/// Makes the request only when canGradeUp passes.
		/// </summary>
		public IEnumerator gradeUp(cSamurai sam)
		{
			m_EquipResult = false;
			
			if(!canGradeUp(sam))
			{
				yield break;
			}

			cGameManager manager = cGameManager.GetInstance();
			
			cGameServer server = manager.ParamManager.GameServer;

			yield return cGameManager.StartCoroutine(server.gradeupSamurai(sam));
			
			if(server.ResponseCode == eApiResponseCode.OK)
			{
				m_EquipResult = true;
			}
		}

		private bool m_PowerUpResult;
		
		/// <summary>
		/// Sends only the leading non-zero IDs, stopping at the first 0. For example, {5, 8, 0, 9}
		/// becomes {5, 8}. m_PowerUpResult is true only for an OK response.
		/// </summary>
		public IEnumerator synthPowerUp(cSamurai sam,uint[] mat0,int cost,bool successUp,bool costDown)
		{
			m_PowerUpResult = false;

			// パワーアップ

			int count = 0;
			
			for(int i = 0;i < mat0.Length;i++)
			{
				if(mat0[i] == 0 )
				{
					break;
				}
				
				count ++;
			}
			
			uint[] mat = new uint[count];
			
			for(int i = 0;i < mat.Length;i++)
			{
				mat[i] = mat0[i];
				count ++;
			}
			
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			
			yield return cGameManager.StartCoroutine(server.compositeSamurai(sam,mat,cost,successUp,costDown));
			
			if(server.ResponseCode == eApiResponseCode.OK )
			{
				m_PowerUpResult = true;
			}
		}

		public bool PowerUpResult
		{
			get
			{
				return m_PowerUpResult;
			}
		}
	};
};

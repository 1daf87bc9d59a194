/*
 * Turns the drawn entries in GalnovoDemoDataPool into thumbnail loaders and defines the two loader
 * kinds. LoadGacha walks the category array and skips entries whose item id is not positive. For
 * samurai entries it builds a SamuraiLoad, and for every other category an ItemLoad. Each loader
 * gets the number of loaders built before it as its index. A loader's init coroutine creates its
 * prefab on the UI layer, sets the thumbnail content, loads the atlas, marks it new and shows it;
 * dispose releases that atlas.
 */
using Samurai.App.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Samurai.App.Demo
{
	/// <summary>
	/// Builds one thumbnail loader per drawn entry from the parallel arrays in
	/// GalnovoDemoDataPool, whose ItemId and IsNew arrays are read with the same index as
	/// ItemGacha_Category.
	/// </summary>
	class GalnovoDemoDataPoolExtention
	{
		public static ILoad[] LoadGacha(aSceneController controller)
		{
			eItemCategory[] 		categories 	= GalnovoDemoDataPool.ItemGacha_Category;
			List<ILoad> 			loads		= new List<ILoad>();

			// The bound comes from the category array only, so ItemGacha_ItemId and
			// ItemGacha_IsNew must be at least as long, or the reads below throw
			// IndexOutOfRangeException.
			for (int i = 0; i < categories.Length; i++) 
			{
				int itemId = GalnovoDemoDataPool.ItemGacha_ItemId[i];
				// Ids of zero or below mark empty slots and use up no index: with ids {5, 0, 7}
				// the two loaders get indices 0 and 1, not 0 and 2.
				if(0 >= itemId)
				{
					continue;
				}

				eItemCategory category		= categories[i];
				bool isNew					= GalnovoDemoDataPool.ItemGacha_IsNew[i];

				ILoad load;

				if(eItemCategory.Samurai == category)
				{
					// loads.Count is read before the Add below, so it equals this loader's
					// position in the returned array.
					load = new SamuraiLoad(new cPrefabControllerCommonSamuraiThumb(controller),
						category, isNew, itemId, loads.Count,controller);	
				}else
				{
					// Weapons take this branch too; ItemLoad tells weapons apart from other items
					// itself.
					load = new ItemLoad(new cPrefabControllerCommonItemThumb(controller),
						category, isNew, itemId, loads.Count,controller);
				}

				loads.Add(load);
			}

			return loads.ToArray();
		}
	}

	class ItemLoad : ILoad
	{
		readonly cPrefabControllerCommonItemThumb 	item;
		readonly eItemCategory						category;
		readonly bool								isNew;
		readonly int								id;
		readonly int 								i;
		readonly aSceneController 					cont;
		public ItemLoad(
			cPrefabControllerCommonItemThumb 			thumbnailController, 
			eItemCategory 								category, 
			bool 										isNew, 
			int 										id, 
			int											i, 
			aSceneController 							controller
		)
		{
			item						=thumbnailController;
			this.category				=category;
			this.isNew					=isNew;
			this.id						=id;
			this.i						=i;
			this.cont					=controller;
		}

		public cPrefabControllerCommonItemThumb prerabController()
		{
			return item;
		}

		public int index()
		{
			return i;
		}

		public IEnumerator init()
		{
			IEnumerator f;
			// Each nested coroutine is stepped by hand and its values re-yielded, so the caller
			// waits through every frame it takes; content is set only once create has finished.
			for (f = item.create(eLayer.UI,500.0f); f.MoveNext(); )yield return f.Current;

			if(eItemCategory.Weapon == category)
			{
				// A weapon is built from the id cast to eWeapon with a second argument of 0; other
				// categories pass the category and the id as uint.
				item.setWeapon(new cWeapon((eWeapon)id,0),false,eItemThumbType.None);
			}else
			{
				item.setItem(new cItem(category,(uint)id) ,eItemThumbType.Normal);
			}

			for (f = item.loadAtlas(); f.MoveNext(); )yield return f.Current;

			item.setNew(isNew,true);
			item.Show(0.0f);
		}
		public string rootName()
		{
			return "ItemThumb";
		}
		public void dispose()
		{
			item.releaseAtlas();
		}
	}

	class SamuraiLoad : ILoad
	{
		readonly cPrefabControllerCommonSamuraiThumb	item;
		readonly eItemCategory							category;
		readonly bool									isNew;
		readonly int									id;
		readonly int 									i;
		readonly aSceneController 						cont;

		public SamuraiLoad(
			cPrefabControllerCommonSamuraiThumb 		thumbnailController, 
			eItemCategory 								category, 
			bool 										isNew, 
			int 										id, 
			int											i, 
			aSceneController 							controller
		)
		{
			item						=thumbnailController;
			this.category				=category;
			this.isNew					=isNew;
			this.id						=id;
			this.i						=i;
			cont						=controller;
		}

		public cPrefabControllerCommonSamuraiThumb prerabController()
		{
			return item;
		}

		public int index()
		{
			return i;
		}
		
		public IEnumerator init()
		{
			IEnumerator enumerator;
			for ( enumerator = item.create(eLayer.UI,500.0f); enumerator.MoveNext(); )yield return enumerator.Current;
	
			// Samurai data is looked up by the id cast to eSamurai through the controller's
			// ParamManager, which is why this loader keeps the controller.
			cSamuraiData samData = cont.ParamManager.getSamuraiData((eSamurai)id);

			item.setSamurai(new cSamurai(samData, (uint)id),eSamuraiThumbType.Normal);

			for (enumerator = item.loadAtlas(); enumerator.MoveNext(); )yield return enumerator.Current;

			// Unlike ItemLoad, this passes false as setNew's second argument.
			item.setNew(isNew,false);
			item.Show(0.0f);
		}

		public string rootName()
		{
			return "SamuraiThumb";
		}

		public void dispose()
		{
			item.releaseAtlas();
		}
	}

}

/*
 * Null-object deck: every method does nothing and Unit returns a shared empty array, so callers
 * that loop over Unit or call the deck methods need no null check when no deck panel is used.
 */
namespace Samurai.App.Field
{
	/// <summary>
	/// Null Object
	/// </summary>
	public class cPrefabControllerNullDeck : aPrefabControllerFieldUIDeck 
	{
		/// <summary>
		/// Shared zero-length array; since nothing can be stored in it, one instance serves all
		/// callers.
		/// </summary>
		private static readonly cPrefabControllerFieldUIUnit[] empty = new cPrefabControllerFieldUIUnit[ 0 ];
		
		public cPrefabControllerNullDeck( aSceneController parentScene ) : base( parentScene ) {
		}
		
		public override void Awake()
		{
			// Nothing.
		}
		
		public override void Start()
		{
			// Nothing.
		}
		
		public override void Update()
		{
			// Nothing.
		}
		
		public override void setUnit( cPrefabControllerFieldUIUnit[] a ) {
			// Nothing.
		}		
		
		public override void setReserveUnit (Battle.cPrefabControllerBattleUIReserve a)
		{
			// Nothing.
		}
		
		public override void updateUnit ( bool force = false)
		{
			// Nothing.
		}
		
		public override void SetDeckSamurai ()
		{
			// Nothing.
		}
		
		public override cPrefabControllerFieldUIUnit[] Unit {
			get {
				return empty;
			}
		}
	}
}

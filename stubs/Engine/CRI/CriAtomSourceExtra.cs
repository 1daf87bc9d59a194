// Stand-in for CriAtomSourceExtra (namespace CriMw.CriAtomExtension), an extension of CRI ADX2's CriAtomSource
// that hands out its player as Player. Plays nothing, as CriAtomSource.
namespace CriMw.CriAtomExtension
{
	public class CriAtomSourceExtra : CriAtomSource
	{
		public CriAtomExPlayer Player { get { return player; } }
	}
}

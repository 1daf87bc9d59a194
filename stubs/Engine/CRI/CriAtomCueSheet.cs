// Stand-in for CRI ADX2's CriAtomCueSheet: the name, files and ACB handle of a cue sheet added to CriAtom.
using System;

[Serializable]
public class CriAtomCueSheet
{
	public string name = "";
	public string acbFile = "";
	public string awbFile = "";
	public CriAtomExAcb acb;
}

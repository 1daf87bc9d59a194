// Stand-in for CRI ADX2's CriAtomExAcb: the handle of a loaded ACB. No ACB is read here, so it lists no cues.
public class CriAtomExAcb
{
	private readonly string acbPath;
	private readonly string awbPath;

	internal CriAtomExAcb(string acbPath, string awbPath)
	{
		this.acbPath = acbPath;
		this.awbPath = awbPath;
	}

	public CriAtomEx.CueInfo[] GetCueInfoList()
	{
		return new CriAtomEx.CueInfo[0];
	}

	public bool Exists(string cueName)
	{
		return false;
	}

	public void Dispose()
	{
	}
}

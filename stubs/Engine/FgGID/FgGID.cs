// Stand-in for the FgG ID account SDK's FgGID (the linked-account ID service). It keeps the link status and
// URL that the game's server reports (SetStatus) and answers Status with it; Open, which shows the SDK's
// sign-in pages, shows nothing and links nothing, so the status stays as it was.
// Status uses the game's own enum Samurai.FgGIDStatus (src/RpcGen.cs), so this file is compiled with the game
// (src/Samurai.csproj), not into Engine.csproj.
using System.Collections;

public class FgGID
{
	private static FgGID instance;

	private Samurai.FgGIDStatus m_Status = Samurai.FgGIDStatus.Hide;
	private string m_Url = string.Empty;

	public static FgGID GetInstance()
	{
		if (instance == null)
		{
			instance = new FgGID();
		}
		return instance;
	}

	public Samurai.FgGIDStatus Status()
	{
		return m_Status;
	}

	public void SetStatus(Samurai.FgGIDStatus status, string url)
	{
		m_Status = status;
		m_Url = url ?? string.Empty;
	}

	public IEnumerator Open()
	{
		UnityEngine.Debug.Log("FgGID.Open: no sign-in service here (" + m_Url + ")");
		yield return null;
	}
}

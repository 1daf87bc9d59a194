// Stand-in for CRI ADX2's CriAtomExPlayer: the player behind a CriAtomSource. It keeps the selector labels it
// is given; starting it plays nothing.
using System.Collections.Generic;

public class CriAtomExPlayer
{
	private readonly Dictionary<string, string> selectorLabels = new Dictionary<string, string>();

	public void SetSelectorLabel(string selector, string label)
	{
		selectorLabels[selector] = label;
	}

	public string GetSelectorLabel(string selector)
	{
		string label;
		return selectorLabels.TryGetValue(selector, out label) ? label : null;
	}

	public void Start()
	{
	}

	public void Stop()
	{
	}

	public void Dispose()
	{
	}
}

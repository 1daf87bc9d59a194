// Stand-in for the Growth Push SDK's GrowthPush (push notification tags). It keeps the tags it is given in
// memory; it sends nothing.
using System.Collections.Generic;

public class GrowthPush
{
	private static GrowthPush instance;

	private readonly Dictionary<string, string> m_Tags = new Dictionary<string, string>();

	public static GrowthPush GetInstance()
	{
		if (instance == null)
		{
			instance = new GrowthPush();
		}
		return instance;
	}

	public void SetTag(string name, string value)
	{
		m_Tags[name] = value;
	}

	public string GetTag(string name)
	{
		string value;
		return m_Tags.TryGetValue(name, out value) ? value : null;
	}
}

// Stand-in for CRI File System's CriFsBindRequest: the request of a CPK bind. It is done at once, with no error.
using System.Collections;
using UnityEngine;

public class CriFsBindRequest
{
	private readonly string m_Path;
	private readonly CriFsBinder m_Binder;

	internal CriFsBindRequest(CriFsBinder binder, string path)
	{
		m_Binder = binder;
		m_Path = path;
	}

	public string path { get { return m_Path; } }
	public bool isDone { get { return true; } }
	public string error { get { return null; } }

	public YieldInstruction WaitForDone(MonoBehaviour mb)
	{
		return mb.StartCoroutine(CheckDone());
	}

	private IEnumerator CheckDone()
	{
		while (!isDone)
		{
			yield return null;
		}
	}

	public void Dispose()
	{
	}
}

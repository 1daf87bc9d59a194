// Stand-in for CRI ADX2's CriAtomSource component: a sound source with its cue, loop, volume and pitch.
// It plays nothing: after Play its status is PlayEnd at once, so code that waits for the end goes on.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Prep,
		Playing,
		PlayEnd,
		Error,
	}

	public string cueName = "";
	public string cueSheet = "";
	public bool playOnStart = false;
	public bool loop = false;
	public float volume = 1.0f;
	public float pitch = 0.0f;

	private Status m_Status = Status.Stop;
	private bool m_Paused;
	private CriAtomExPlayer m_Player;

	public Status status { get { return m_Status; } }

	public CriAtomExPlayer player
	{
		get
		{
			if (m_Player == null)
			{
				m_Player = new CriAtomExPlayer();
			}
			return m_Player;
		}
	}

	public void Play()
	{
		Play(cueName);
	}

	public void Play(string cueName)
	{
		this.cueName = cueName;
		m_Paused = false;
		player.Start();
		m_Status = Status.PlayEnd;
	}

	public void Stop()
	{
		if (m_Player != null)
		{
			m_Player.Stop();
		}
		m_Paused = false;
		m_Status = Status.Stop;
	}

	public void Pause(bool sw)
	{
		m_Paused = sw;
	}

	public bool IsPaused()
	{
		return m_Paused;
	}

	protected virtual void OnDestroy()
	{
		if (m_Player != null)
		{
			m_Player.Dispose();
			m_Player = null;
		}
	}
}

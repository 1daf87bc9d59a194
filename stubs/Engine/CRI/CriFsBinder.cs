// Stand-in for CRI File System's CriFsBinder: a binder that CPK files are bound to. Nothing is read from a
// CPK here, so every file in it reports size -1 (not found).
public class CriFsBinder
{
	public long GetFileSize(string path)
	{
		return -1;
	}

	public void Dispose()
	{
	}
}

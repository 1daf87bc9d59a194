// Stand-in for CRI File System's CriFsUtility: starts CPK binds (see CriFsBindRequest).
public static class CriFsUtility
{
	public static CriFsBindRequest BindCpk(CriFsBinder targetBinder, string srcPath)
	{
		return new CriFsBindRequest(targetBinder, srcPath);
	}
}

/*
 * Table of localized text rows, reached as a singleton through TableManager.
 */
using CommonFramework;

public sealed class LocalTbl : BaseTbl<Local>
{
    public static LocalTbl Instance
    {
        get {
            return ClassSingleton<TableManager>.Instance.GetTbl<LocalTbl>();
        }
    }
}

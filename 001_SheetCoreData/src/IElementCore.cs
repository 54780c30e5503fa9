namespace Sheet.Core.Data
{
    /// <summary>
    /// An item of the substation tree: the controls show and confirm it by these two names.
    /// </summary>
    public interface IElementCore
    {
        string Name { get; set; }
        string ClassName { get; }
    }
}

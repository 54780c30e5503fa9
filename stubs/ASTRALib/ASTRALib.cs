// Stands in for the Rastr power-flow engine's type library ASTRALib: the interfaces and enum that _RastrHelper uses.
namespace ASTRALib
{
    /// <summary>How ReadSafeArray puts rows into a table: CSV_KEY updates the row with the same key, or adds one.</summary>
    public enum CSV_KOD { CSV_KEY = 1 }

    public interface IRastr
    {
        ITables Tables { get; }
    }

    public interface ITables
    {
        /// <summary>The table of that name, such as "node".</summary>
        object Item(object Index);
    }

    public interface ITable
    {
        /// <summary>Data is a two-dimensional array, one row per record, its columns named in order by Names ("ny,Pn_izm,...").</summary>
        void ReadSafeArray(CSV_KOD Kod, string Names, object Data);
    }
}

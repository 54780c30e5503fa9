namespace Sheet.Core.Data
{
    /// <summary>
    /// Rated voltage of a level; each value is its kV figure, so (int) prints it and sorts by it.
    /// </summary>
    public enum RatedVoltage
    {
        Undefined = -1,
        kV04 = 0,
        kV3 = 3,
        kV6 = 6,
        kV10 = 10,
        kV27 = 27,
        kV35 = 35,
        kV110 = 110,
        kV220 = 220,
        kV330 = 330,
        kV500 = 500,
        kV750 = 750
    }

    /// <summary>
    /// Form of a substation's sheet: Краткая has the hours across columns, one row per element;
    /// Полная has 24 hour rows with the elements across columns.
    /// </summary>
    public enum ReportType
    {
        Краткая,
        Полная,
        Не_используется
    }

    /// <summary>
    /// Which quantities of an hour were measured and so which ones CalcManager computes.
    /// </summary>
    public enum eCalcType
    {
        empty,
        I,
        P,
        Q,
        PQ,
        IPQ,
        nebalansAll
    }
}

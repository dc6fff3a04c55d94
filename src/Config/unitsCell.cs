namespace Config
{
    /// <summary>
    /// One row of unitsConfig: the unit shown after an amount, keyed by its number of 1000 steps.
    /// </summary>
    public class unitsCell
    {
        public readonly string name;

        public unitsCell(string name)
        {
            this.name = name;
        }
    }
}

namespace _Common.Survey.PELTELIN
{
    /// <summary>
    /// This class is the primary class of the survey application.  All pervasive classes and variables
    /// will be part of this class.
    /// </summary>
    internal class _Application : _Common.Survey._Application
    {
        /// <summary>
        /// Hides the base MainForm field with the PELTELIN form type. Code that runs through the
        /// base type still reads the base field, so the two must be assigned separately.
        /// </summary>
        internal new PELTELIN.MainForm._MainForm MainForm;

        internal _Application() { }
    }
}

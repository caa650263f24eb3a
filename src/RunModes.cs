namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// Defines the different sub-run modes that can be used with an instrument
    /// Each model should define the frontend that is being used in the
    /// correct order of use.  for example the protocols would be: 
    ///    Fred, FredSeparation, FredSecondarySeparation, FredAssay
    /// </summary>
    public enum RunModes
    {
        /// <summary>
        /// Order matters: the values follow the sequence in which the front ends are used.
        /// </summary>
        Fred,
        FredSeparation,
        FredSecondarySeparation,
        FredAssay,
        Frida,
        Jaa
    }
}

namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// Ouput Plate Information
    /// </summary>
    public class OutputPlateInfo
    {
        /// <summary>
        /// Both fields start null; nothing checks them.
        /// </summary>
        public OutputPlateInfo()
        {
        }
        /// <summary>
        /// Ouput Plate name
        /// </summary>
        public string PlateName;

        /// <summary>
        /// Barcode of the ouput plate.
        /// </summary>
        public string Barcode;

    }
}

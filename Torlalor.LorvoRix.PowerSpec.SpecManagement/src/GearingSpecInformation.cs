using System.Xml.Serialization;


namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Adds no members; it exists so gearing specs have their own header type with the base
    /// SpecInformation fields.
    /// </summary>
    [XmlInclude(typeof(SpecInformation))]
    public class GearingSpecInformation : SpecInformation
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GearingSpecInformation"/> class.
        /// </summary>
        public GearingSpecInformation() : base()
        {

        }

        #endregion constructors

        #region overrides

        /// <summary>
        /// Initializes a new instance of the <see cref="GearingSpecInformation"/> class.
        /// </summary>
        /// <param name="lang">The lang.</param>
        /// <param name="market">The market.</param>
        public GearingSpecInformation(Languages lang, MarketingSetting market) : base(market, lang)
        {

        }
        #endregion overrides
    }
}

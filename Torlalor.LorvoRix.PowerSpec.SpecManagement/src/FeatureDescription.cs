namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Class to construct a feature description
    /// </summary>
    public class FeatureDescription
    {
        /// <summary>
        /// The fields are set only in the constructor and can be read only through the getters, so
        /// an instance does not change after creation.
        /// </summary>
        private string name; // declaration of the string variable called name
        private string shortDescription; // declaration of the string variable called shortDescription
        private string link; // declaration of the string variable called link

        /// <summary>
        /// This constructor takes in string values and sets the data fields of this object
        /// </summary>
        /// <param name="name"> name of the feature </param>
        /// <param name="shortDescription"> short description of the feature </param>
        /// <param name="link"> link to feature </param>
        public FeatureDescription(string name, string shortDescription, string link)
        {
            // Values are stored as passed in, so null or empty strings are kept and returned
            // unchanged by the getters.
            this.name = name; // set the name string variable to the value of name passed in to the constructor
            this.shortDescription = shortDescription; // set the short description string variable tothe value of shortDescription passed in to the constructor
            this.link = link; //set the link string variable to the calue of link passed in to the constructor
        }

        /// <summary>
        /// This method returns the name string varliable
        /// </summary>
        /// <returns> name </returns>
        public string GetName()
        {
            return name; // returns the name string variable
        }

        /// <summary>
        /// This method returns the short description string variable
        /// </summary>
        /// <returns> shortDescription </returns>
        public string GetShortDescription()
        {
            return shortDescription; // returns the shortDescription string variable
        }

        /// <summary>
        /// This method returns the link string variable
        /// </summary>
        /// <returns> link </returns>
        public string GetLink()
        {
            return link; // return the link string variable
        }
    }
}

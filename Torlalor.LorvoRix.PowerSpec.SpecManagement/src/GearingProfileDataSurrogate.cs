using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Binary format of a profile answer: question id, then English value, as two Int32s. Only
    /// these two fields persist, so any label is lost on load.
    /// </summary>
    public class GearingProfileDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GearingProfileDataSurrogate"/> class.
        /// </summary>
        public GearingProfileDataSurrogate() : base(typeof(Profile))
        {

        }

        #region ISerializationSurrogate Members

        /// <summary>
        /// Reads the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public object Read(IBinaryReader reader)
        {
            try
            {
                //read the profile question id
                int question_Id = reader.ReadInt32();
                //read the profile english value
                int english_value = reader.ReadInt32();
                //return the profile
                return new Profile()
                {
                    QuestionId = question_Id,
                    EnglishValue = english_value
                };
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: GearingProfileDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Writes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="graph">The graph.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                //cast the graph to specification type
                Profile profile = (Profile)graph;
                //write the profile question id
                writer.Write(profile.QuestionId);
                //write the profile english value
                writer.Write(profile.EnglishValue);
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: GearingProfileDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }

        #endregion
    }
}

using System.Text;

namespace Torlalor.LorvoRix.Common.SecurityServices
{
    /// <summary>
    /// The interface is used to proivde the common security service functions.
    /// </summary>
    public interface ISecurityService
    {
        /// <summary>
        /// To crc  a file which is the xml format.
        /// </summary>
        /// <param name="filePath"> Spesify the path of the file. </param>
        /// <param name="rootName">
        /// Spesify the root element of the xml file to calculate crc.
        /// </param>
        /// <returns> Bool, whether sucessfully crc the file. </returns>
        bool CrcFile(string filePath, string rootName);
        bool ValidateFileCrc(string filePath, string rootName);
        bool CrcFile(string filePath);
        bool ValidateFileCrc(string filePath);
        /// <summary>
        /// Implementations must assign afterKey on every return path, including failure, because it
        /// is an out parameter.
        /// </summary>
        bool CrcLicenseKey(string beforeKey, out StringBuilder afterKey);
        /// <summary>
        /// The same out rule applies to afterString here and in DecryptString.
        /// </summary>
        bool EncryptString(string beforeString, out StringBuilder afterString);
        bool DecryptString(string beforeString, out StringBuilder afterString);
    }
}

/*
 * Converts ECM passwords between text and a six-byte form in which each character code is shifted
 * left one bit and padded with spaces. DecryptPassword undoes the shift and trims the padding.
 * "000000" is never shifted, and under the UsingCY2010 flag it is exchanged with "ABCDEF"
 * (decrypt) or a fixed six-byte value (encrypt).
 */
using System.Data.SqlServerCe;
using Crypto=System.Security.Cryptography;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    public static class Cryptography
    {
	    public static void DecryptPassword(ref string password, uint flags)
		    {
		    char[] pad = {' '};

		    if (((flags & (uint)EcmTypes.PasswordFlags.UsingCY2010) > 0) && (password == "ABCDEF"))
			    {
			    password = "000000";
			    }
		    else if (password != "000000")
			    {
			    char[] tmpPasswordBuffer = password.ToCharArray();
			    for (int index = 0; index < tmpPasswordBuffer.Length; index++)
				    {
				    // Right shift halves each code: 98 becomes 49 ('1'), and a padding byte of 64
				    // becomes a space (32) that TrimEnd removes.
				    tmpPasswordBuffer[index] = (char)((ushort)tmpPasswordBuffer[index] >> 1);
				    }
			    password = new string(tmpPasswordBuffer);
			    password = password.TrimEnd(pad);
			    }
		    }


	    public static byte[] EncryptPassword(string password, uint flags)
		    {
		    byte[] passwordData = new byte[6];
		    char[] passwordBuffer;
		    passwordBuffer = password.ToUpper().ToCharArray();
		    for (int index = 0; index < passwordBuffer.Length; index++)
			    {
			    // The password is upper-cased first and may have at most six characters, or the
			    // index passes the end of passwordData.
			    passwordData[index] = (byte)passwordBuffer[index];
			    }
		    for (int index = passwordBuffer.Length; index < passwordData.Length; index++)
			    {
			    passwordData[index] = (byte)' ';
			    }
		    if (password != "000000")
			    {
			    for (int index = 0; index < passwordData.Length; index++)
				    {
				    // Example: '1' (49) becomes 98; a padding space (32) becomes 64.
				    passwordData[index] = (byte)((ushort)passwordData[index] << 1);
				    }
			    }
		    else if ((flags & (uint)EcmTypes.PasswordFlags.UsingCY2010) > 0)
			    {
			    passwordData = new byte[]{0x41, 0x42, 0x43, 0x44, 0x45, 0x46};
			    }
		    return passwordData;
		    }
    }
}

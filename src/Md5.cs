using System;
using System.Security.Cryptography;
using System.Text;

public class Md5
{
	// Lower-case hex MD5 of the UTF-8 bytes, as a web server's md5() gives it.
	public static string Md5Sum (string strToEncrypt)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
		return Convert.ToHexStringLower(hash);
	}
}

/*
 * Checks an RSA signature over data by hashing the message with SHA-1 and verifying against a
 * 2048-bit key with PKCS#1 v1.5 formatting. The string overload takes UTF-8 text plus a Base64
 * signature and key. The key bytes are sliced at fixed offsets rather than parsed.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Assets.Scripts.IAP
{
	public static class CryptUtil
	{
		public static RSAParameters GetRsaParameters_2048_Bit_PKCS1_v1_5(byte[] publicKey)
		{
			RSAParameters rsaParams;
			rsaParams = new RSAParameters();
			const int modulusStartPos = 33;
			const int modulusLength = 2048/8;
			// With a 256-byte modulus starting at byte 33, the exponent is read from 33 + 256 + 2
			// = 291, so the key must be at least 294 bytes long.
			const int exponentStartPos = modulusStartPos + modulusLength + 2;
			const int exponentLength = 3;

			byte[] mod = new byte[modulusLength];
			for (int i = 0; i < modulusLength; i++)
				mod[i] = publicKey[modulusStartPos + i];

			byte[] exponent = new byte[exponentLength];
			for (int i = 0; i < exponentLength; i++)
				exponent[i] = publicKey[exponentStartPos + i];

			rsaParams.Modulus = mod;
			rsaParams.Exponent = exponent;
			return rsaParams;
		}

		public static bool VerifySignature_2048_Bit_PKCS1_v1_5(byte[] data, byte[] signature, byte[] publicKey)
		{
			SHA1Managed sha = new SHA1Managed();
			byte[] hash = sha.ComputeHash(data);

			RSAParameters rsaParameters = GetRsaParameters_2048_Bit_PKCS1_v1_5(publicKey);

			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048);
			rsa.ImportParameters(rsaParameters);
			RSAPKCS1SignatureDeformatter deformatter = new RSAPKCS1SignatureDeformatter(rsa);

			deformatter.SetHashAlgorithm("SHA1");
			return deformatter.VerifySignature(hash, signature);
		}

		public static bool VerifySignature_2048_Bit_PKCS1_v1_5(string data, string signature, string publicKey)
		{
			byte[] signedData = Encoding.UTF8.GetBytes(data);
			byte[] receivedSignature = Convert.FromBase64String(signature);
			byte[] key = Convert.FromBase64String(publicKey);

			return VerifySignature_2048_Bit_PKCS1_v1_5(signedData, receivedSignature, key);
		}
	}
}

/*
 * Sets a process-wide certificate check for ServicePointManager. It accepts a server certificate
 * only when the SSL policy reports no errors and logs each validation that passes.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class UnsafeSecurityPolicy
{
	public static bool Validator(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors policyErrors)
	{
		bool isValid = policyErrors == SslPolicyErrors.None;
		if (isValid)
		{
			UnityEngine.Debug.Log("Validation successful!");
		}
		return isValid;
	}

	public static void Instate ()
	{
		ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(Validator);
	}
}

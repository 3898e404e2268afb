// Stands in for SignatureVerify, the plug-in that reads the hash of the certificate the app was
// signed with (the game sends it to the server with a new player). A program run off the phone is
// not signed, so there is no certificate and the hash is empty.
public static class SignatureVerify
{
	public static string GetSignatureHash()
	{
		return string.Empty;
	}
}

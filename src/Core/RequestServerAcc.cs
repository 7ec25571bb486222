/// <summary>
/// Opens a TCP connection over IPv4 in the background and records the outcome in static fields that
/// other code polls. establish_connection creates the socket and sets connectionStarted, then
/// either stops at once when the address does not parse or calls BeginConnect with
/// connection_success as the callback. connection_success completes the connect and sets
/// connectionSuccess, then raises the completion flag.
/// </summary>
public class RequestServerAcc {
	public static bool connectionStarted;
	/// <summary>
	/// Volatile because the callback thread writes it while other code reads it; it is set after
	/// connectionSuccess on both the parse-failure and callback paths.
	/// </summary>
	public static volatile bool connectionAttempedComplete;
	public static bool connectionSuccess;
	public static string exceptionMessage;

	public static System.Net.Sockets.Socket clientSocket = null;

	public static void establish_connection(string ipAddressRef, int portNum) {
		clientSocket = new System.Net.Sockets.Socket (
            System.Net.Sockets.AddressFamily.InterNetwork, 
            System.Net.Sockets.SocketType.Stream, 
            System.Net.Sockets.ProtocolType.Tcp);

		//Connect to GameServer using static ip
		connectionStarted = true;
		System.Net.IPAddress hostIP;
		if (!System.Net.IPAddress.TryParse (ipAddressRef, out hostIP)) {
			UnityEngine.Debug.Log ("Parse Failed!");
			connectionSuccess = false;
			connectionAttempedComplete = true;
			return;
		}

		clientSocket.BeginConnect (hostIP, portNum, new System.AsyncCallback (RequestServerAcc.connection_success), RequestServerAcc.clientSocket);

	}

	public static void connection_success(System.IAsyncResult result) {
		try {
			//Store Client Socket for future data transfers
			RequestServerAcc.clientSocket = (System.Net.Sockets.Socket)result.AsyncState;

			//Complete connection attempt
			RequestServerAcc.clientSocket.EndConnect (result);

			UnityEngine.Debug.Log ("Connected to: " + RequestServerAcc.clientSocket.RemoteEndPoint.ToString ());
			RequestServerAcc.connectionSuccess = true;

		} catch (System.Exception e) {
			// Only written on failure, so it can keep text from an earlier attempt.
			exceptionMessage = e.ToString ();
			RequestServerAcc.connectionSuccess = false;
		}

		connectionAttempedComplete = true;
	}


}

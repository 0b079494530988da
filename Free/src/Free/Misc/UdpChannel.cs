/*
 * A .NET Remoting channel that carries each message as a single UDP datagram. On the client side,
 * a formatter sink chain ends in MyTransportSinkPrvider. Its MyTransportSink resolves the URL's
 * host, marshals each request through UdpChannelHelper into one byte array, and sends it from a
 * fresh socket. It then reads one reply datagram, either blocking or through an async callback. On
 * the server side, MySinkProvider binds the channel port on a background thread, keeps five
 * receives pending on that socket, and passes each datagram to the server sink chain. It sends a
 * completed response back to the sender's endpoint. Requests and replies are read into 65536-byte
 * buffers.
 */
namespace Free.Misc {
	using System;
	using System.Net;
	using System.Net.Sockets;
	using System.Threading;
	using System.IO;
	using System.Collections;

	using System.Runtime.Remoting;
	using System.Runtime.Remoting.Channels;
	using System.Runtime.Remoting.Messaging;

	public class UdpChannel : IChannelReceiver, IChannelSender {

		// IChannel implementation
		int priority = 1;
		string chname = "udpex";
		/// <summary>
		/// Port bound by the server side and placed in its URLs; outgoing calls take their port
		/// from the target URL instead.
		/// </summary>
		int m_port = 5150;

		IClientChannelSinkProvider provider;
		MySinkProvider server_provider;

		Thread asynchThread = null;
		ChannelDataStore storage = null;

		/// <summary>
		/// Builds only the client chain, so this instance neither binds a port nor listens.
		/// </summary>
		public UdpChannel() {
			initClientChain(null);
		}

		/// <summary>
		/// this() builds the client chain first; m_port is set before initServerChain because both
		/// the published URI and the bound port read it.
		/// </summary>
		public UdpChannel(int port) : this() {
			m_port = port;
			initServerChain(null);
		}

		/// <summary>
		/// Recognised property keys are name, priority and port; other keys are ignored.
		/// Convert.ToInt32 accepts string values such as those from configuration. Both chains are
		/// built, and listening starts at once.
		/// </summary>
		public UdpChannel(IDictionary properties, IClientChannelSinkProvider pClient,
			IServerChannelSinkProvider pServer) {
			if (properties != null)
			{
				foreach (DictionaryEntry e in properties)
				{
					switch ((string)e.Key)
					{
						case "name" :
							chname = (string)e.Value;
							break;
						case "priority" : 
							priority = System.Convert.ToInt32(e.Value);
							break;
						case "port" :
							m_port = System.Convert.ToInt32(e.Value);
							break;
					}
				}
			}

			initClientChain(pClient);
			initServerChain(pServer);
		}

		internal void initClientChain(IClientChannelSinkProvider cProvider) {

			if (cProvider == null) {
				// Without a supplied provider, messages are formatted with the binary formatter.
				provider = new BinaryClientFormatterSinkProvider();
			}
			else
				provider = cProvider;

			IClientChannelSinkProvider next = provider;
			// Walks to the end of the provider chain so the UDP transport is always appended last;
			// a chain already ending in MyTransportSinkPrvider would make its Next setter throw.
			while (next.Next != null)
				next = next.Next;

			// Add on a transport
			next.Next = new MyTransportSinkPrvider();
		}

		internal void initServerChain(IServerChannelSinkProvider sProvider) {

			string v = Dns.GetHostName();

			storage = new ChannelDataStore(null);
			storage.ChannelUris = new string[] { chname + "://" + v + ":" + m_port.ToString() };

			IServerChannelSinkProvider p;
			if (sProvider == null)
				p = new BinaryServerFormatterSinkProvider();
			else
				p = sProvider;

			// Populates the channel properly
			IServerChannelSinkProvider q = p;
			// Each provider in the chain adds its own channel data to storage before the sinks are
			// created.
			while (q != null) {
				q.GetChannelData(storage);
				q = q.Next;
			}

			// This should eventually dispatch to a server sink provider
			IServerChannelSink entry = ChannelServices.CreateServerChannelSinkChain(p, this);
			// entry is the first sink of the server chain; MySinkProvider sits in front of it and
			// feeds it the datagrams it receives.
			server_provider = new MySinkProvider(entry);

			// Listening starts during construction, so any constructor that reaches
			// initServerChain binds the port.
			StartListening(null);

        }

		// IChannelReceiver implementation
		public string ChannelName
		{
			get { return chname; }
		}


		// IChannel Implementation
		public int ChannelPriority
		{
			get { return priority; }
		}

		// Returns the channel URI and sets out to
		// the object URI determined from the the one in url
		public string Parse(string Url, out string ObjectUri) {
			return UdpChannelHelper.Parse(Url, out ObjectUri);
		}


		/// <summary>
		/// Url takes precedence; otherwise the first URI from the remote channel data is parsed.
		/// Returning null tells remoting this channel cannot reach the target.
		/// </summary>
		public IMessageSink CreateMessageSink(String Url, Object RemoteChannelData, out String ObjectUri) {
			ObjectUri = null;

			string ChannelUrl = null;
			if (Url != null) {
				ChannelUrl = this.Parse(Url, out ObjectUri);
			}
			else if (RemoteChannelData != null) {
				IChannelDataStore RemoteChannelDataAsStore = RemoteChannelData as IChannelDataStore;
				if (RemoteChannelDataAsStore != null) {
					ChannelUrl = Parse(RemoteChannelDataAsStore.ChannelUris[0], out ObjectUri);
					if (ChannelUrl != null)
						Url = RemoteChannelDataAsStore.ChannelUris[0];
				}
			}

			if (ChannelUrl != null) {
				if (Url == null)
					Url = ChannelUrl;
				// The cast needs the first sink created by the provider chain to implement
				// IMessageSink, as the binary formatter sink does.
				return (IMessageSink)provider.CreateSink(this, Url, RemoteChannelData);
			}

			return null;
		}

		//
		// Methods relating to IChannelReceiver
		//

		public void StartListening(Object data) {
			// A background thread is used because MySinkProvider.StartListening never returns, and
			// it must not keep the process alive.
			asynchThread = new Thread(this.myStart);
			asynchThread.IsBackground = true;
			asynchThread.Start();
		}

		public Object ChannelData
		{
			get { return storage; }
		}

		public void StopListening(Object data) {
			if (asynchThread != null) {
				asynchThread.Abort();
				asynchThread = null;
			}
		}

		public string[] GetUrlsForUri(string ObjectUri) {
			string [] urls = new String[1];

			// If the requestUri doesn't start with a '/', odd and unusual errors occur

			if (!ObjectUri.StartsWith("/"))
				ObjectUri = "/" + ObjectUri;

			string v = Dns.GetHostName();
			urls[0] = chname + "://" + v + ":" + m_port.ToString() + ObjectUri;
            return urls;
        }

        /************** internal methods *************/

        private void myStart() {
			server_provider.StartListening(m_port);
		}
	}

    // MyTransportSinkProvider
    //
    // sets up the transport link
    internal class MyTransportSinkPrvider : IClientChannelSinkProvider {

		public MyTransportSinkPrvider() {
		}

		public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData) {
			return new MyTransportSink(url);
		}

		// This is the last provider in the chain - all it does is create the transport
		public IClientChannelSinkProvider Next
		{
			// Returning null marks this provider as the end of the chain; the throwing setter
			// stops anything being appended after it.
			get { return null; }
			set { throw new NotSupportedException(); }
		}

	}

	
	// MyTransportSink
	//
	// basic implementation of a client-side transport sink

	internal class MyTransportSink : IClientChannelSink {
		Socket m_sock;
		IPEndPoint destEndPoint;

		internal MyTransportSink(string url) {

			// Uri.Port is -1 when the URL names no port and the scheme has no known default, which
			// is the case for udpex, so 5150 is used.
			int port = 5150;
			Uri my_uri = new Uri(url);
			if (my_uri.Port != -1)
				port = my_uri.Port;
			IPHostEntry hostAddresses = Dns.GetHostEntry(my_uri.Host);
			// An IPv4 address is preferred because the sockets are created as InterNetwork;
			// otherwise the first resolved address is kept.
			IPAddress destAddress = hostAddresses.AddressList[0];
			foreach (IPAddress a in hostAddresses.AddressList) {
				if (a.AddressFamily == AddressFamily.InterNetwork) {
					destAddress = a;
					break;
				}
			}
			destEndPoint = new IPEndPoint(destAddress, port);

			m_sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
		}

		~MyTransportSink() {
			if (m_sock != null) {
				m_sock.Close();
				m_sock = null;
			}
		}

		public void AsyncProcessRequest(IClientChannelSinkStack SinkStack,
			IMessage Msg, ITransportHeaders RequestHeaders, Stream RequestStream) {
			// Use a MethodCall to find the method to invoke and the URI
			IMethodCallMessage mcm = (IMethodCallMessage)Msg;
			string request_uri = mcm.Uri;
			System.Reflection.MethodBase m = mcm.MethodBase;

			byte [] data = null;
			UdpChannelHelper.MarshalArguments(request_uri, RequestHeaders, RequestStream, out data);

			// A fresh socket per call receives the reply on its own ephemeral port, which pairs
			// each reply with its request.
			Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			int bytes = s.SendTo(data, destEndPoint);

			// One-way calls expect no reply, so the socket is closed right after sending.
			if (RemotingServices.IsOneWay(m)) {
				s.Close();
				return;
			}

			// Create the reception umm. socket and the state object
			ReceptionUmmSocket rs = new ReceptionUmmSocket();
			rs.m_sock = s;
			rs.m_sinkStack = SinkStack;

			IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
			SocketAddress sa = new SocketAddress (AddressFamily.InterNetwork);
			// Creating from an empty InterNetwork SocketAddress gives an IPv4 endpoint that
			// EndReceiveFrom later fills with the sender's address.
			EndPoint  UmmEP = ep.Create(sa);

			// Completion runs ReceptionUmm with rs, which carries the socket, buffer and sink
			// stack the reply belongs to.
			IAsyncResult ar = s.BeginReceiveFrom(rs.umm_buffer, 0, rs.umm_buffer.Length,
				SocketFlags.None, ref UmmEP, new AsyncCallback(ReceptionUmm), rs);
		}

		private class ReceptionUmmSocket
		{
			public IClientChannelSinkStack m_sinkStack;
			public Socket m_sock;
			/// <summary>
			/// Large enough for any single UDP datagram.
			/// </summary>
			public byte [] umm_buffer = new byte[65536];
		}

		private void ReceptionUmm(IAsyncResult ar) {
			ReceptionUmmSocket rs = (ReceptionUmmSocket)ar.AsyncState;
			EndPoint endpoint = new IPEndPoint(IPAddress.Any, 0);
			int read;
			try {
				// A socket error ends the call: the socket is closed and the failure is dispatched
				// to the caller as an exception.
				read = rs.m_sock.EndReceiveFrom(ar, ref endpoint);
			}
			catch (SocketException) {
				rs.m_sock.Close();
				rs.m_sinkStack.DispatchException(new Exception("No listener at the other end at " + destEndPoint.ToString()));
				return;
			}

			// A zero-length datagram is not unmarshaled and no response is dispatched.
			if (read > 0) {
				// Associate the reply stream as the response to the calling messgage
				ITransportHeaders umh_headers = null;
				Stream umh_stream = null;
				UdpChannelHelper.UnmarshalArguments(rs.umm_buffer, out umh_headers, out umh_stream);

				// and fire off to the caller
				rs.m_sinkStack.AsyncProcessResponse(umh_headers, umh_stream);
			}
			rs.m_sock.Close();
		}

		public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, 
			object state, ITransportHeaders headers, Stream stream) {
			// We don't get here because we used our own reception mechanism
			throw new NotSupportedException();
		}

		public Stream GetRequestStream(IMessage msg, ITransportHeaders headers) {
			// We don't support reuse of streams, which can be better for performance
			return null;
		}

		// This routine is called for one-way message or when using Invoke
		public void ProcessMessage(IMessage Msg,
			ITransportHeaders RequestHeaders, Stream RequestStream,
			out ITransportHeaders ResponseHeaders, out Stream ResponseStream) {

			// Use a MethodCall to find the method to invoke and the URI
			string request_uri = ((IMethodCallMessage)Msg).Uri;

			byte [] data = null;
			UdpChannelHelper.MarshalArguments(request_uri, RequestHeaders, RequestStream, out data);

			IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
			SocketAddress sa = new SocketAddress (AddressFamily.InterNetwork);
			EndPoint UmmEP = ep.Create(sa);
			byte [] umm_buffer = new byte[65536];

			Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			try {
				int bytes = s.SendTo(data, destEndPoint);
				// Blocks until a datagram arrives on this socket, which is taken as the reply.
				bytes = s.ReceiveFrom(umm_buffer, ref UmmEP);
			}
			catch (SocketException) {
				// Socket errors from either the send or the receive become a plain Exception
				// naming the endpoint; the finally block closes the socket in both cases.
				throw new Exception("No listener at the other end at " + destEndPoint.ToString());
			}
			finally {
				s.Close();
			}

			// The buffer was already filled before the socket closed, so unmarshaling after the
			// close is fine.
			UdpChannelHelper.UnmarshalArguments(umm_buffer, out ResponseHeaders, out ResponseStream);
		}

		public IClientChannelSink NextChannelSink {
			// Null because this transport sink is the last sink in the client chain.
			get { return null;}
		}

		public IDictionary Properties {
			get { return null; }
		}
	}

	// MySinkProvider
	//
	//	Set up the server transport

	internal class MySinkProvider : IServerChannelSink {
		// The transport provider
		IServerChannelSink server_transport;

		internal MySinkProvider(IServerChannelSink tp) {
			server_transport = tp;
		}


		// This sink doesn't provide a stream for us to use in the response
		// because we do out own reception and transmission
		public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack,
			object state, IMessage msg, ITransportHeaders headers) {
			return null;
		}

		public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack,
            IMessage requestMsg, ITransportHeaders requestHeaders, Stream requestStream,
			out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream) {

			responseMsg = null;
			responseHeaders = null;
			responseStream = null;

			throw new NotSupportedException();
		}

		public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack,
			object state, IMessage msg, ITransportHeaders headers, Stream stream) {
			// We don't use our own responses as we do our own reception and transmission
			throw new NotSupportedException();
		}

		// Return the next server sink in the chain
		public IServerChannelSink NextChannelSink {
			// server_transport is the first sink of the chain built in initServerChain, so each
			// received datagram is processed from there.
			get { return server_transport; }
		}

		// The sink provider doesn't need to maintain any properties
		public IDictionary Properties {
			get { return null; }
		}

		private class MySocket
		{
			public Socket m_sock;
			public EndPoint m_ep;
			/// <summary>
			/// Each pending receive has its own buffer and sender endpoint, so concurrent receives
			/// do not overwrite each other.
			/// </summary>
			public byte [] m_buffer = new byte[65536];
		}

		public void StartListening(int port) {
			IPEndPoint LocalEP = new IPEndPoint(IPAddress.Any, port);
			Socket listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

			// Binds to every IPv4 interface on the channel port.
			listenSocket.Bind(LocalEP);

			// Five receives are kept posted on the same socket, so up to five datagrams can be
			// handled at once.
			for (int xx = 0; xx < 5; xx++) {
				MySocket ms = new MySocket();
				ms.m_sock = listenSocket;
				IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
				SocketAddress sa = new SocketAddress (AddressFamily.InterNetwork);
				ms.m_ep = ep.Create(sa);
				ms.m_sock.BeginReceiveFrom(ms.m_buffer, 0, ms.m_buffer.Length,
					SocketFlags.None, ref ms.m_ep, new AsyncCallback(ReceptionUmm), ms);
			}
			// Sleep(-1) blocks forever; the receive callbacks keep running while this thread stays
			// parked until StopListening aborts it.
			Thread.Sleep(-1);
		}

		private void ReceptionUmm(IAsyncResult ar) {
			MySocket ms = (MySocket)ar.AsyncState;
			int bytes;
			try {
				bytes = ms.m_sock.EndReceiveFrom(ar, ref ms.m_ep);
			}
			catch (SocketException) {
				// After a socket error the same slot posts a new receive, so five receives stay
				// pending.
				ms.m_sock.BeginReceiveFrom(ms.m_buffer, 0, ms.m_buffer.Length,
					SocketFlags.None, ref ms.m_ep, new AsyncCallback(ReceptionUmm), ms);
				return;
			}

			ITransportHeaders umh_headers = null;
			Stream umh_stream = null;
			try {
				UdpChannelHelper.UnmarshalArguments(ms.m_buffer, out umh_headers, out umh_stream);

				ServerChannelSinkStack sink_stack = new ServerChannelSinkStack();
				// This sink is pushed so the stack has an entry for it; a completed call pops it
				// again before replying.
				sink_stack.Push(this, null);

				IMessage responseMsg;
				ITransportHeaders responseHeaders;
				Stream responseStream;

				// requestMsg is null because the formatter sink deserializes the call from the
				// stream.
				ServerProcessing p = NextChannelSink.ProcessMessage(
					sink_stack, null, umh_headers, umh_stream,
					out responseMsg, out responseHeaders, out responseStream);

				switch (p) {
					case ServerProcessing.Complete:
						sink_stack.Pop(this);
						byte [] buff;
						// The response is marshaled with an empty URI and sent to the endpoint
						// that EndReceiveFrom filled with the request's sender.
						UdpChannelHelper.MarshalArguments("", responseHeaders, responseStream, out buff);
						ms.m_sock.SendTo(buff, ms.m_ep);
						break;
					case ServerProcessing.Async:
						// For asynchronous processing no reply is sent here; the stack is stored
						// with this sink for the later response.
						sink_stack.StoreAndDispatch(this, null);
						break;
				}
			}
			catch (Exception) {
			}
			// Every datagram, whether handled or failed (exceptions are discarded above), ends
			// with the slot posting its next receive.
			IAsyncResult ia = ms.m_sock.BeginReceiveFrom(ms.m_buffer, 0, ms.m_buffer.Length,
				SocketFlags.None, ref ms.m_ep, new AsyncCallback(ReceptionUmm), ms);
		}
	}
}

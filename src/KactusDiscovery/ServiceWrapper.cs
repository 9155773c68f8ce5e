namespace KactusDiscovery
{
	using System.ServiceModel;

	/// <summary>
	/// Opens a channel of contract T to the application server at net.tcp://HOST:PORT/. The contract
	/// requires a session, which NetTcpBinding carries; there is no Windows security.
	/// </summary>
	public class ServiceWrapper<T>
	{
		private T channel;

		public ServiceWrapper(string host, string puerto)
		{
			ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + host + ":" + puerto + "/"));
			this.channel = factory.CreateChannel();
		}

		public T Channel
		{
			get { return this.channel; }
		}
	}
}

// Stand-in for KcpProject (KCP over UDP transport): KcpProject.v2.UdpSocket as a plain UDP socket — datagrams go out
// and come in as they are, without KCP's ordering or resending. It talks only to the host and port its caller gives.
using System;
using System.Net;
using System.Net.Sockets;

namespace KcpProject.v2
{
    public class UdpSocket
    {
        private readonly Action<byte[]> m_Handler;
        private readonly byte[] m_Buffer = new byte[65536];
        private Socket m_Socket;

        /// <summary>
        /// handler gets each datagram that Update reads.
        /// </summary>
        public UdpSocket(Action<byte[]> handler)
        {
            m_Handler = handler;
        }

        /// <summary>
        /// Resolves host and binds the socket to host:port; any earlier connection is closed first.
        /// A host that cannot be resolved throws.
        /// </summary>
        public void Connect(string host, ushort port)
        {
            Close();
            IPAddress[] addresses = Dns.GetHostAddresses(host);
            if (addresses.Length == 0)
            {
                throw new SocketException((int)SocketError.HostNotFound);
            }
            IPAddress address = addresses[0];
            m_Socket = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            m_Socket.Blocking = false;
            m_Socket.Connect(new IPEndPoint(address, port));
        }

        /// <summary>
        /// Sends data as one datagram; null data, a closed socket or a send error sends nothing.
        /// </summary>
        public void Send(byte[] data)
        {
            if (m_Socket == null || data == null)
            {
                return;
            }
            try
            {
                m_Socket.Send(data);
            }
            catch (SocketException)
            {
            }
        }

        /// <summary>
        /// Reads every datagram waiting and hands each to the handler; never blocks.
        /// </summary>
        public void Update()
        {
            while (m_Socket != null)
            {
                int length;
                try
                {
                    if (m_Socket.Available <= 0)
                    {
                        return;
                    }
                    length = m_Socket.Receive(m_Buffer);
                }
                catch (SocketException)
                {
                    return;
                }
                byte[] datagram = new byte[length];
                Buffer.BlockCopy(m_Buffer, 0, datagram, 0, length);
                if (m_Handler != null)
                {
                    m_Handler(datagram);
                }
            }
        }

        public void Close()
        {
            if (m_Socket != null)
            {
                m_Socket.Close();
                m_Socket = null;
            }
        }
    }
}

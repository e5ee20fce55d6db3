/*
 * Frames Thrift compact-protocol messages for TCP and UDP sockets and keeps byte and message
 * counters. For sending, GetMemoryStreamForMessage reserves header bytes, serializes the body
 * after them, then rewinds to fill the header. On stream sockets the header is a 4-byte big-endian
 * length followed by a 4-byte big-endian type id; on datagram sockets it is the type id alone. For
 * receiving, Receive reads the header, places the body at offset 0 of a buffer and hands it to
 * CreateMessage, which finds the class in MessageRegistry and deserializes it. InitializeUdp must
 * run before any datagram is received, since it allocates the UDP body buffer.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

using TaltaDor;

public class MessageFactory : MonoBehaviour {
    // Bytes per second.
    private const long HighBandwidthLogThreshhold = 15000;

    /// <summary>
    /// Received messages larger than this are counted as oversized and reported by DumpSummary as
    /// likely IP fragmentation.
    /// </summary>
    private const int mtuLength = 1400;

    /// <summary>
    /// Upper bound on the TCP length field; receiveBuffer is sized from it with 8 spare bytes.
    /// </summary>
    private const int maxFrameLength = 50000;
    
    private const int lengthFrameSize = 4;
    private const int messageFrameSize = 4;

    // Set to true to log message counts every second.
    private bool debugLogMessageCounts = false;

    /// <summary>
    /// Both receive paths share and reuse this buffer, writing each TCP body at offset 0. A message
    /// must therefore be fully deserialized before the next Receive call.
    /// </summary>
    private byte[] receiveBuffer = new byte[maxFrameLength + 8];
    
    public int MessagesReceived { get; private set; }
    public long BytesReceived { get; private set; }
    public long BytesSent { get; private set; }

    private long prevBytesReceived = 0;
    private int numOversizedMessages = 0;

    /// <summary>
    /// Filled only while debugLogMessageCounts is set; the logging coroutine clears it after each
    /// per-second dump.
    /// </summary>
    public Dictionary<string, int> MessagesReceivedByType = new Dictionary<string, int>();

    void Start() {
        BytesReceived = 0;
        prevBytesReceived = 0;
        numOversizedMessages = 0;
        BytesSent = 0;
        MessagesReceived = 0;

        StartCoroutine(LoggingHearbeat());
    }

    private byte[] datagramReceiveBuffer;

    public void InitializeUdp() {
        // Target for each UDP body so that it starts at offset 0, as a TCP body does.
        datagramReceiveBuffer = new byte[maxFrameLength + 4];
    }
    
    /// <summary>
    /// Runs once a second. It compares BytesReceived with the value saved on the previous tick; for
    /// example, 120000 against 100000 gives 20000, which exceeds 15000 and logs a warning. Only
    /// received bytes are checked.
    /// </summary>
    private IEnumerator<WaitForSeconds> LoggingHearbeat() {
        for (;;) {
            if (BytesReceived - prevBytesReceived > HighBandwidthLogThreshhold) {
                    Log.Warning("High bandwidth usage: {0} Bps", BytesReceived - prevBytesReceived);
            }
            
            prevBytesReceived = BytesReceived;
            
            if (debugLogMessageCounts) {
                string s = "Message counts:\n";
                foreach (KeyValuePair<string, int> p in MessagesReceivedByType) {
                    s += string.Format("{0}: {1}\n", p.Key, p.Value);
                }
                
                MessagesReceivedByType.Clear();
                Log.Warning(s);
            }

            // Call again in 1 second.
            yield return new WaitForSeconds(1f);
        }
    }

    public void DumpSummary(string serverType, float connectionTime) {
        Log.Warning("{1} Session length: {0:0.0}s", connectionTime, serverType);
        // BytesReceived / 1024 is an integer division before it is divided by the float seconds.
        // The sent line divides raw bytes, so it reports Bps rather than KiBps.
        Log.Warning("{4} Bytes received in this play session: {0} - {1} KiB - {2} MiB - {3:0} KiBps", BytesReceived, BytesReceived / 1024, BytesReceived / 1024 / 1024, (BytesReceived / 1024) / connectionTime, serverType);
        Log.Warning("{4} Bytes sent in this play session: {0} - {1} KiB - {2} MiB - {3:0} Bps", BytesSent, BytesSent / 1024, BytesSent / 1024 / 1024, BytesSent / connectionTime, serverType);
        Log.Warning("{1} Number of messages over 1400 bytes (IP fragmentation): {0}", numOversizedMessages, serverType);
    }

    public MemoryStream GetMemoryStreamForMessage(Socket s, TBase message) {
        // We don't know the message length yet (number of zigzag encoded bytes by the binary protocol),
        // so reserve the next best size.
        int precondSize = s.SocketType == SocketType.Stream ? lengthFrameSize + messageFrameSize : messageFrameSize;
        
        // Data is serialized to the stream (avoids copying into temporary byte[]), so for now write dummy values.
        MemoryStream ms = new MemoryStream();
        // These zero bytes hold space for the header: 8 bytes on a stream socket and 4 on a
        // datagram socket. Serialization then writes straight after them, and they are overwritten
        // once the length is known.
        byte[] dummyPrecond = new byte[precondSize];
        
        ms.Write(dummyPrecond, 0, dummyPrecond.Length);
        
        TTransport transport = new TStreamTransport(null, ms);
        TProtocol protocol = new TCompactProtocol(transport);

        message.Write(protocol);
        
        // Prepare same stream for writing again, reset position to beginning.
        ms.Seek(0, SeekOrigin.Begin);
        
        // We have the stream's length available now, write the per-packet size.
        if (s.SocketType == SocketType.Stream) {
            // The length field does not count itself; it covers the type field plus the body. For
            // example, a 20-byte body gives a 28-byte stream and a field value of 24.
            int messageLenHighEnd = (int)ms.Length - lengthFrameSize;

            // Note: big endian
            ms.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(messageLenHighEnd)), 0, lengthFrameSize);
        }

        // Write in message type as well
        int messageType = MessageRegistry.Instance.classToEnum[message.GetType()];

        ms.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(messageType)), 0, messageFrameSize); // Big-endian

        // Prepare for reading, after size info is written
        ms.Seek(0, SeekOrigin.Begin);
        return ms;
    }

    // Blocks until message has been written to stream
    public void Send(Socket s, TBase message) {
        MemoryStream ms = GetMemoryStreamForMessage(s, message);
        if (s.SocketType == SocketType.Stream) {
            // NetworkStream created from a Socket does not own it, so disposing the stream leaves
            // the socket open for later calls.
            using (NetworkStream ns = new NetworkStream(s)) {
                ms.WriteTo(ns);
            }
        } else { // Datagram
            // GetBuffer returns the internal array, which can be longer than the data, so the real
            // length is passed. A short send is only logged.
            int sentBytes = s.Send(ms.GetBuffer(), (int)ms.Length, SocketFlags.None);

            if (sentBytes != ms.Length) {
                Log.Error("UDP Send sent {0} but message length was {1}", sentBytes, ms.Length);
            }
        }

        // The count includes the header bytes.
        BytesSent += ms.Length;
        
        ms.Close();
    }
    
    // Blocks until a message has been received from stream
    public MessageRegistry.Message Receive(Socket s) {
        if (s.SocketType == SocketType.Stream) {
            return ReceiveStream(s);
        } else {
            return ReceiveDatagram(s);
        }
    }

    MessageRegistry.Message ReceiveStream(Socket s) {
        var ns = new NetworkStream(s);
        if (!ns.CanRead) {
            Log.Warning("TCP: Could not read from socket");
            throw new Exception("TCP: Could not read from socket");
        }

        int messageLength = 0;
        int totalRead = 0;
        // Read can return fewer bytes than requested, so it loops until all four arrive; a result
        // of 0 or less means the peer closed.
        while (totalRead < lengthFrameSize) {
            int remaining = lengthFrameSize - totalRead;
            int read = ns.Read(receiveBuffer, totalRead, remaining);
            if (read <= 0) {
                Log.Warning("TCP: Connection closed while reading message size");
                throw new Exception("TCP: Connection closed while reading message size");
            }
            totalRead += read;
        }

        BytesReceived += totalRead;

        if (totalRead != lengthFrameSize) {
            Log.Warning("Could not read message size");
            throw new Exception("TCP: Could not read message size");
        }

        messageLength = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(receiveBuffer, 0));

        // The length must be at least 4 to hold the type field and at most 50000 so that the body
        // fits in receiveBuffer.
        if (messageLength > maxFrameLength) {
            throw new Exception("TCP: Message size exceeded");
        }

        if (messageLength < messageFrameSize) {
            throw new Exception("TCP: Invalid message size");
        }

        int type = 0;
        totalRead = 0;
        while (totalRead < messageFrameSize) {
            int remaining = messageFrameSize - totalRead;
            int read = ns.Read(receiveBuffer, totalRead, remaining);
            if (read <= 0) {
                Log.Warning("TCP: Connection closed while reading message type");
                throw new Exception("TCP: Connection closed while reading message type");
            }
            totalRead += read;
        }

        BytesReceived += totalRead;

        if (totalRead != messageFrameSize) {
            Log.Warning("TCP: Could not read message type");
            throw new Exception("TCP: Could not read message type");
        }

        // The type is decoded now because reading the body writes over the same buffer from offset
        // 0.
        type = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(receiveBuffer, 0)); // Big-endian

        int bodyLength = messageLength - messageFrameSize;

        totalRead = 0;
        while (totalRead < bodyLength) {
            // The body is read in chunks of at most 512 bytes. A 1200-byte body takes at least
            // three reads, for example 512, 512 and 176.
            int chunkLength = Math.Min(512, bodyLength - totalRead);
            int read = ns.Read(receiveBuffer, totalRead, chunkLength);
            if (read <= 0) {
                Log.Warning("TCP: Connection closed while reading message body");
                throw new Exception("TCP: Connection closed while reading message body");
            }
            totalRead += read;
        }

        BytesReceived += messageLength;

        // The size passed on includes the 4-byte type field; CreateMessage uses it only for the
        // oversize check.
        return CreateMessage(type, messageLength, ref receiveBuffer);
    }

    MessageRegistry.Message ReceiveDatagram(Socket s) {
        int totalRead = 0;

        // Each Receive on a datagram socket returns one datagram, whose first 4 bytes are the type
        // id.
        totalRead = s.Receive(receiveBuffer);
        BytesReceived += totalRead;

        if (totalRead < messageFrameSize) {
            Log.Warning("UDP: Could not read message type");
            throw new Exception("UDP: Could not read message type");
        }

        int type = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(receiveBuffer, 0)); // Big-endian

        int bytesInBuffer = totalRead - messageFrameSize;
        // Rejects a body larger than the UDP buffer before the copy.
        if (bytesInBuffer > datagramReceiveBuffer.Length) {
            Log.Warning("UDP: Message size exceeded");
            throw new Exception("UDP: Message size exceeded");
        }
        Buffer.BlockCopy(receiveBuffer, messageFrameSize, datagramReceiveBuffer, 0, bytesInBuffer);

        return CreateMessage(type, totalRead, ref datagramReceiveBuffer);
    }

    MessageRegistry.Message CreateMessage(int type, int messageSize, ref byte[] messageBuffer) {
        MessageRegistry.Message message = new MessageRegistry.Message();

        // Extract module and message IDs
        message.moduleId = type >> 16;
        message.messageType = type & 0xff;

        // The stream spans the whole buffer. Leftover bytes from earlier messages can lie past the
        // body, but reading a Thrift struct ends at its stop field.
        MemoryStream ms = new MemoryStream(messageBuffer);
        TStreamTransport transport = new TStreamTransport(ms, null);
        TCompactProtocol protocol = new TCompactProtocol(transport);
        
        Type messageClass = null;
        // For an unknown type the body stays null, yet the message is still counted and returned.
        MessageRegistry.Instance.enumToClass.TryGetValue(type, out messageClass);
        
        if (messageClass != null) {
            TBase body = (TBase)Activator.CreateInstance(messageClass);
            body.Read(protocol);
            message.body = body;

            if (messageSize > mtuLength) {
                Log.Debug("Received message exceeded maxFrameLength {0}: {1} was {2}", mtuLength, messageClass.ToString(), messageSize);
                ++numOversizedMessages;
            }

        } else {
            Log.Warning("MessageFactory: Null messageClass received");
        }

        ms.Close();

        MessagesReceived++;

        // Update client-side debug message stats
        if (debugLogMessageCounts) {
            if (MessagesReceivedByType.ContainsKey(messageClass.ToString())) {
                MessagesReceivedByType[messageClass.ToString()]++;
            } else {
                MessagesReceivedByType[messageClass.ToString()] = 1;
            }
        }

        return message;
    }
}

using System;
using System.Collections.Generic;
using Sockets.Plugin;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Linq;
using TelneRix;


namespace TelneRix
{
    public class TcpConnection
    {
        const int BUFFER_SIZE = 1024*9;
        int messageStoreIndex;
        byte[] messageStore = new byte[BUFFER_SIZE];
        List<byte[]> recentKeys = new List<byte[]>();
        TcpSocketClient client = new TcpSocketClient();
        bool isConnected = false;
        bool bReceivedFirstKey = false;
        string host;
        int port;

        public byte[] MostRecentKeyReversed()
        {
            byte[] temp = (byte[])recentKeys[recentKeys.Count - 1].Clone();
            Array.Reverse(temp, 0, temp.Length);
            return temp;
        }

        public byte[] MostRecentKey()
        {
            return (byte[])recentKeys[recentKeys.Count - 1].Clone();
        }

        public TcpConnection()
        {
        }

        static public byte[] encrypt(byte[] key, byte[] input)
        {
            return xor(input, key);
        }
        static public byte[] decrypt(byte[] key, byte[] input)
        {
            return xor(input, key);
        }

        static private byte[] xor(byte[] input, byte[] key)
        {
            byte[] output = new byte[input.Length];

            int keyIndex = 0;
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = (byte)(input[i] ^ key[keyIndex]);
                keyIndex++;
                if (keyIndex >= key.Length)
                {
                    keyIndex = 0;
                }
            }
            return output;
        }

        public async void Close()
        {
            if (isConnected)
                await client.DisconnectAsync();
        }

        public void Emit(byte[] data)
        {
            if (isConnected)
                client.WriteStream.WriteAsync(data, 0, data.Length);
        }

        public async Task<bool> Connect(string host, int port)
        {
            // ini ding nak buat async connection
            this.host = host;
            this.port = port;
            try
            {
                await client.ConnectAsync(host, port);
            }
            catch (Exception)
            {
                return false;
            }
            isConnected = true;
            return true;
        }

        public bool IsConnected()
        {
            return isConnected;
        }

        public void Update()
        {
            if (isConnected)
            {
                int bytesRead = 0;
                byte[] receiveData = new byte[BUFFER_SIZE];


                try
                {
                    bytesRead = client.ReadStream.Read(receiveData, 0, BUFFER_SIZE);
                }
                catch (System.IndexOutOfRangeException)
                {
                    // Server likely disconnected, destroy everything
                    isConnected = false;
                    client.Dispose();
                    return;
                }
                catch (Exception)
                {
                    isConnected = false;
                    return;
                }
                if (bytesRead == 0)
                {
                    isConnected = false; // the server closed the connection
                    return;
                }

                AppendAndDistilMessages(receiveData, bytesRead);
            }
        }

        void AppendAndDistilMessages(byte[] receiveData, int bytesRead)
        {
            if (!bReceivedFirstKey)
            {
                // The key may come in pieces, or joined to the first messages: its 32 bytes are gathered in the store
                int keyBytes = Math.Min(32 - messageStoreIndex, bytesRead);
                BytesCopy(receiveData, 0, messageStore, messageStoreIndex, keyBytes);
                messageStoreIndex += keyBytes;
                if (messageStoreIndex < 32)
                    return;
                byte[] temp = new byte[32];
                BytesCopy(messageStore, 0, temp, 0, 32);
                recentKeys.Add(temp);
                bReceivedFirstKey = true;
                messageStoreIndex = 0;
                bytesRead -= keyBytes;
                BytesCopy(receiveData, keyBytes, receiveData, 0, bytesRead); // what follows the key starts the messages
            }

            bool bShouldProcessMessageStore = true;

            byte[] endMark = new byte[4];

            byte[] newMessageStore = new byte[messageStoreIndex + bytesRead];
            for (int i = 0; i < messageStoreIndex; i++)
            {
                newMessageStore[i] = messageStore[i];
            }
            for (int i = 0; i < bytesRead; i++)
            {
                newMessageStore[messageStoreIndex + i] = receiveData[i];
            }
            messageStoreIndex += bytesRead;
            messageStore = newMessageStore;

            while (bShouldProcessMessageStore)
            {
                bShouldProcessMessageStore = false;

                for (var i = 0; i < messageStoreIndex; i++)
                {
                    if (i < messageStore.Length - 3)
                    {
                        endMark[0] = messageStore[i];
                        if (endMark[0] == 0xFF)
                        {
                            endMark[1] = messageStore[i + 1];
                            if (endMark[1] == 0xFF)
                            {
                                endMark[2] = messageStore[i + 2];
                                if (endMark[2] == 0xFF)
                                {
                                    endMark[3] = messageStore[i + 3];
                                    if (endMark[3] == 0xFF)
                                    {
                                        byte[] encrypted = new byte[i];
                                        BytesCopy(messageStore, 0, encrypted, 0, i);

                                        int reducedMessageStoreIndex = messageStoreIndex - (i + 4);
                                        byte[] reducedMessageStore = new byte[reducedMessageStoreIndex];
                                        BytesCopy(messageStore, i + 4, reducedMessageStore, 0, reducedMessageStoreIndex);
                                        messageStoreIndex -= (i + 4);
                                        messageStore = reducedMessageStore;
                                        encrypted = decrypt(MostRecentKey(), encrypted);
                                        Connection.Global.ConnectionReceivedData(encrypted, encrypted.Length);
                                        bShouldProcessMessageStore = true;
                                        break;


                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        static public void BytesCopy(byte[] src, int srcPos, byte[] dest, int destPos, int length)
        {
            for (var i = 0; i < length; i++)
            {
                dest[destPos + i] = src[srcPos + i];
            }
        }
    }
}

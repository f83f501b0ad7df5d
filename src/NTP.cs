using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace GarvaNo
{
    /// <summary>
    /// The game's clock. Init asks an NTP server for the time once; from then on the time is that
    /// answer plus the time the local clock has measured since, so changing the device's clock
    /// does not change the game's time. Before Init, or when the server did not answer, it is the
    /// device's UTC clock.
    /// </summary>
    public static class NTP
    {
        /// <summary>
        /// The environment variable naming the server as host:port.
        /// </summary>
        private const string SERVER_SETTING = "NTP_SERVER";
        private const string DEFAULT_SERVER = "pool.ntp.org:123";
        private const int TIMEOUT_MS = 3000;

        /// <summary>Seconds from 1900-01-01 (the NTP era) to 1970-01-01.</summary>
        private const ulong SECONDS_1900_TO_1970 = 2208988800UL;

        // The server's time at the moment the stopwatch started; the stopwatch is null until a
        // server has answered.
        private static DateTime timeAtStopwatchStartUtc;
        private static Stopwatch stopwatch = null;

        public static DateTime DateTimeUtc
        {
            get
            {
                if (stopwatch == null)
                {
                    return DateTime.UtcNow;
                }
                return timeAtStopwatchStartUtc + stopwatch.Elapsed;
            }
        }

        /// <summary>
        /// Sends one SNTP request and waits up to 3 s for the answer. A failure is logged and the
        /// clock stays as it was.
        /// </summary>
        public static void Init()
        {
            string server = Environment.GetEnvironmentVariable(SERVER_SETTING);
            if (string.IsNullOrEmpty(server))
            {
                server = DEFAULT_SERVER;
            }

            try
            {
                int colon = server.LastIndexOf(':');
                string host = server.Substring(0, colon);
                int port = int.Parse(server.Substring(colon + 1));

                // First byte: leap indicator 0, version 3, mode 3 (client).
                byte[] request = new byte[48];
                request[0] = 0x1B;

                using (UdpClient udpClient = new UdpClient())
                {
                    udpClient.Client.ReceiveTimeout = TIMEOUT_MS;
                    udpClient.Connect(host, port);

                    Stopwatch requestStopwatch = Stopwatch.StartNew();
                    udpClient.Send(request, request.Length);
                    IPEndPoint remote = null;
                    byte[] answer = udpClient.Receive(ref remote);
                    TimeSpan roundTrip = requestStopwatch.Elapsed;

                    // The server's transmit timestamp: big-endian seconds since 1900 at bytes
                    // 40-43, then the fraction of a second at 44-47.
                    ulong seconds = ((ulong)answer[40] << 24) | ((ulong)answer[41] << 16) | ((ulong)answer[42] << 8) | answer[43];
                    ulong fraction = ((ulong)answer[44] << 24) | ((ulong)answer[45] << 16) | ((ulong)answer[46] << 8) | answer[47];
                    DateTime serverTimeUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)
                        .AddTicks((long)(seconds - SECONDS_1900_TO_1970) * TimeSpan.TicksPerSecond + (long)((fraction * (ulong)TimeSpan.TicksPerSecond) >> 32));

                    // The answer left the server about half a round trip ago.
                    timeAtStopwatchStartUtc = serverTimeUtc + TimeSpan.FromTicks(roundTrip.Ticks / 2);
                    stopwatch = Stopwatch.StartNew();
                }

                Debug1.Log("NTP time from " + server + ": " + timeAtStopwatchStartUtc.ToString("o"));
            }
            catch (Exception ex)
            {
                Debug1.Log("NTP: no time from " + server + ", the local clock is used. " + ex.Message);
            }
        }
    }
}

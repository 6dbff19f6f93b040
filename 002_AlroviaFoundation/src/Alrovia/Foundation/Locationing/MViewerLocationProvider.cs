/*
 * Reads positions from a TCP server given as ServerIP ("host:port") and turns each "lat,lon" line
 * into a fix through the LocationProvider base events. Start parses the address, creates the
 * client and runs the connect-and-read loop on a background task; Stop disposes the client. The
 * _client field marks a running session, and the task compares it with its own client so that a
 * session Stop has already cleared does not report Suspended.
 */
using System;
using System.Device.Location;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Alrovia.Foundation.Locationing
{
    /// <summary>
    /// Positions fed by an MViewer server (ServerIP, "host:port"): each line it sends, "lat,lon", is a fix
    /// </summary>
    public class MViewerLocationProvider : LocationProvider
    {
        public string ServerIP { get; set; }

        private TcpClient _client;

        public override void Start()
        {
            if (_client != null)
            {
                return;
            }

            string host = ServerIP ?? string.Empty;
            int port = 0;
            int colon = host.LastIndexOf(':');
            if (colon > 0)
            {
                // A port that is not a number leaves port at 0.
                int.TryParse(host.Substring(colon + 1), out port);
                host = host.Substring(0, colon);
            }

            if (host.Length == 0 || port <= 0)
            {
                OnStatusChanged(LocationingStatus.LocationServiceNotFound);
                return;
            }

            _client = new TcpClient();
            // The task works on this local copy, so it keeps its own client even after Stop clears
            // the field or a later Start sets a new one.
            TcpClient client = _client;
            OnStatusChanged(LocationingStatus.Initializing);
            Task.Run(async () =>
            {
                try
                {
                    await client.ConnectAsync(host, port);
                    using (StreamReader reader = new StreamReader(client.GetStream()))
                    {
                        string line;
                        while ((line = await reader.ReadLineAsync()) != null)
                        {
                            string[] parts = line.Split(',');
                            double lat, lon;
                            // Numbers are parsed with the invariant culture, so '.' is the decimal
                            // mark whatever the phone's language. Example: "48.1,11.5" gives lat
                            // 48.1 and lon 11.5; a line with fewer than two numeric parts is
                            // skipped.
                            if (parts.Length >= 2
                                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
                            {
                                // These events are raised on the Task.Run thread-pool thread, not
                                // on the UI thread.
                                if (Status != LocationingStatus.Active)
                                {
                                    OnStatusChanged(LocationingStatus.OK); // a fix came (the pages' OnGotGPS), and fixes keep coming
                                    OnStatusChanged(LocationingStatus.Active);
                                }
                                OnLocationUpdated(new GeoPosition<GeoCoordinate>(DateTimeOffset.Now, new GeoCoordinate(lat, lon)));
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                // This is reached when the server ends the stream or any error ends the loop.
                // Suspended is raised only while this client is still current, so a session that
                // Stop has already cleared ends without Suspended.
                if (_client == client)
                {
                    OnStatusChanged(LocationingStatus.Suspended);
                }
            });
        }

        public override void Stop()
        {
            if (_client != null)
            {
                _client.Dispose();
                _client = null;
            }
            // Stopped is raised whether or not a session was running.
            OnStatusChanged(LocationingStatus.Stopped);
        }
    }
}

// Stand-in for UnityEngine (Unity engine): one HTTP or file fetch shared by WWW and UnityWebRequest (internal).
// http(s) goes through HttpClient on a background task; file:// and plain paths are read from disk.
// Either way the result is handed over on the player loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class WebFetch
    {
        private static readonly HttpClient s_client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        internal byte[] body = new byte[0];
        internal long statusCode;
        internal string networkError;       // set when no answer came (no connection, no file, timeout, abort)
        internal readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal string localPath;          // the file read, for file:// fetches
        internal bool done;

        private Task m_task;
        private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();

        internal static bool IsFile(string url, out string path)
        {
            path = null;
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = Uri.UnescapeDataString(url.Substring(7));
                if (path.StartsWith("/") && path.Length > 2 && path[2] == ':')
                {
                    path = path.Substring(1);
                }
                return true;
            }
            if (url.StartsWith("jar:", StringComparison.OrdinalIgnoreCase))
            {
                return IsFile(url.Substring(4), out path);
            }
            if (url.IndexOf("://", StringComparison.Ordinal) < 0)
            {
                path = url;
                return true;
            }
            return false;
        }

        // Starts the fetch; onDone runs on the player loop when it has finished.
        internal void Start(string url, string method, byte[] upload, Dictionary<string, string> headers, int timeoutSeconds, Action onDone)
        {
            string path;
            if (IsFile(url, out path))
            {
                path = ApkPaths.ToLocal(path);
                localPath = path;
                Jobs.Add(() =>
                {
                    ReadFile(path);
                    done = true;
                    onDone();
                    return true;
                });
                return;
            }
            if (timeoutSeconds > 0)
            {
                m_cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            }
            m_task = Task.Run(() => Send(url, method, upload, headers));
            Jobs.Add(() =>
            {
                if (!m_task.IsCompleted)
                {
                    return false;
                }
                done = true;
                onDone();
                return true;
            });
        }

        private void ReadFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    body = File.ReadAllBytes(path);
                    statusCode = 200;
                }
                else if (Directory.Exists(path))
                {
                    // A directory counts as success and returns an empty body.
                    statusCode = 200;
                }
                else
                {
                    networkError = "Cannot connect to destination host";
                }
            }
            catch (Exception e)
            {
                networkError = e.Message;
            }
        }

        private async Task Send(string url, string method, byte[] upload, Dictionary<string, string> headers)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method ?? "GET"), url))
                {
                    string contentType = null;
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                            {
                                contentType = h.Value;
                            }
                            else
                            {
                                request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                        }
                    }
                    if (upload != null)
                    {
                        request.Content = new ByteArrayContent(upload);
                        if (contentType != null)
                        {
                            request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                        }
                    }
                    using (HttpResponseMessage response = await s_client.SendAsync(request, m_cancel.Token).ConfigureAwait(false))
                    {
                        statusCode = (long)response.StatusCode;
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                        {
                            responseHeaders[h.Key] = string.Join(", ", h.Value);
                        }
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                        {
                            responseHeaders[h.Key] = string.Join(", ", h.Value);
                        }
                        // This entry is added here and never comes from the server. HttpError
                        // returns it for status codes of 400 and above.
                        responseHeaders["STATUS"] = "HTTP/1.1 " + statusCode + " " + response.ReasonPhrase;
                        body = await response.Content.ReadAsByteArrayAsync(m_cancel.Token).ConfigureAwait(false);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                networkError = aborted ? "Request aborted" : "Request timeout";
            }
            catch (HttpRequestException e)
            {
                networkError = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            catch (Exception e)
            {
                networkError = e.Message;
            }
        }

        internal bool aborted;

        internal void Abort()
        {
            aborted = true;
            m_cancel.Cancel();
        }

        // The text of an HTTP error status, as Unity reports it ("HTTP/1.1 404 Not Found"), or null.
        internal string HttpError
        {
            get
            {
                if (statusCode < 400)
                {
                    return null;
                }
                string status;
                return responseHeaders.TryGetValue("STATUS", out status) ? status : "HTTP/1.1 " + statusCode;
            }
        }
    }
}

/*
 * Streams Unity log output and save dumps over a line-based TCP connection to port 2055 on the
 * host in url. Awake tries to connect, then hooks the log callback so that each logged message
 * text is written as one line while a writer exists. FixedUpdate reads incoming lines and discards
 * them, OnGUI optionally lets the user change the host and connect again, and OnDestroy sends a
 * final "@" line before closing.
 */
using UnityEngine;
using System.Net.Sockets;
using System.IO;
using Assets.Scripts.Game.Logic;
using LitJson;

public class SocketScript : MonoBehaviour {
    TcpClient client;
    NetworkStream s;
    StreamReader sr;
    StreamWriter sw;
    public static SocketScript instance;

    public bool needGUI;

    [SerializeField] private string url = "127.0.0.1";

    private void Awake () {
        try {
            // A failed connection is only logged as a warning, leaving the reader and writer null
            // so that log forwarding, reading and save dumps are all skipped.
            Connect(url);
        } catch (SocketException e) {
            Debug.LogWarning(e.Message);
        }

        // The hook is added after the connect attempt, so a warning logged above is never sent.
        Application.logMessageReceived += OnLogMessageReceived;
        instance = this;
    }

    private void OnLogMessageReceived (string condition, string stacktrace, LogType type) {
        if (sw != null) {
            sw.WriteLine(condition);
        }
    }

    void Connect(string url) {
        client = new TcpClient (url, 2055);

        if (client.Connected) {
            s = client.GetStream ();
            sr = new StreamReader (s);
            sw = new StreamWriter (s);
            sw.AutoFlush = true;
        }
    }

    private void OnGUI () {
        if (!needGUI) {
            return;
        }
        url = GUI.TextField(new Rect(Screen.width - 120, 0, 100, 30), url);
        if (GUI.Button(new Rect(Screen.width - 120, 45, 100, 30), "connect")) {
            Connect(url);
        }

        if (GUI.Button(new Rect(Screen.width - 120, 90, 100, 30), "test")) {
            Debug.LogError("Test socket message");
        }
    }

    void FixedUpdate () {
        if (sr != null) {
            // At most one incoming line per fixed step is read and dropped, and only when the
            // stream reports data waiting.
            if (s.DataAvailable) {
                sr.ReadLine ();
            }
        }
    }

    private void OnDestroy () {
        Application.logMessageReceived -= OnLogMessageReceived;
        if (s != null) {
            // The writer is not null-checked here because Connect creates it in the same step as
            // the stream.
            sw.WriteLine ("@");
            s.Close ();
            client.Close ();
        }
    }

    public void DumpSave () {
        var writer = new JsonWriter();
        writer.PrettyPrint = false;
        JsonMapper.ToJson (GameController.UserData, writer);
        // The result is "$dumpSave$" followed by the compact JSON, sent as a single line.
        string save = string.Format ("$dumpSave${0}", writer.ToString ());

        if (sw != null) {
            sw.WriteLine (save);
        }
    }
}

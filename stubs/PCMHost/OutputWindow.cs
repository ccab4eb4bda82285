// Stand-in for the PCM host's output window (IPCMOutputWindow) and its panes (IOutputPane): a pane
// is made once per name and prints its column captions, then each row it gets, to a text writer.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DRAVEVIO.PCM.PCMInterfaces;

namespace PCMHost
{
    public class OutputWindow : IPCMOutputWindow
    {
        private TextWriter output;
        private Dictionary<string, IOutputPane> panes = new Dictionary<string, IOutputPane>();

        public OutputWindow(TextWriter output)
        {
            this.output = TextWriter.Synchronized(output);
        }

        public IOutputPane AddPane()
        {
            return AddPane("", null, null);
        }

        public IOutputPane AddPane(string name)
        {
            return AddPane(name, null, null);
        }

        public IOutputPane AddPane(string name, Image icon)
        {
            return AddPane(name, null, icon);
        }

        public IOutputPane AddPane(string name, PCMColumnHeader[] columns)
        {
            return AddPane(name, columns, null);
        }

        public IOutputPane AddPane(string name, PCMColumnHeader[] columns, Image icon)
        {
            lock (panes)
            {
                IOutputPane pane;
                if (!panes.TryGetValue(name, out pane))
                {
                    pane = new OutputPane(name, output);
                    panes.Add(name, pane);
                    if (columns != null)
                    {
                        string[] captions = new string[columns.Length];
                        for (int i = 0; i < columns.Length; i++)
                        {
                            captions[i] = columns[i].Text;
                        }
                        output.WriteLine("[" + name + "] " + string.Join(" | ", captions));
                    }
                }
                return pane;
            }
        }

        public void RemovePane(IOutputPane pane)
        {
            lock (panes)
            {
                foreach (KeyValuePair<string, IOutputPane> entry in panes)
                {
                    if (entry.Value == pane)
                    {
                        panes.Remove(entry.Key);
                        break;
                    }
                }
            }
        }
    }

    public class OutputPane : IOutputPane
    {
        private string name;
        private TextWriter output;

        public OutputPane(string name, TextWriter output)
        {
            this.name = name;
            this.output = output;
        }

        public void OutputText(string[] columns, OutputIcon icon)
        {
            string[] cells = new string[columns.Length];
            for (int i = 0; i < columns.Length; i++)
            {
                cells[i] = columns[i].Trim();
            }
            output.WriteLine("[" + name + "] " + icon + ": " + string.Join(" | ", cells));
        }
    }
}

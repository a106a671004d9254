// Ersatz für ChinhDo.Transactions.TxFileManager (nicht auf NuGet für net48 bereitgestellt):
// Löschen, Verschieben und Verzeichnisanlage, die an der laufenden System.Transactions-Transaktion
// teilnehmen. Beim Zurückrollen werden die Schritte in umgekehrter Reihenfolge rückgängig gemacht.
using System;
using System.Collections.Generic;
using System.IO;
using System.Transactions;

namespace ChinhDo.Transactions
{
    /// <summary>
    /// Only Delete, Move and CreateDirectory are imitated; ChinhDo's TxFileManager also offers
    /// operations such as Copy and WriteAllText, which this stub lacks.
    /// </summary>
    public class TxFileManager
    {
        private readonly Dictionary<string, Teilnahme> _teilnahmen = new Dictionary<string, Teilnahme>();

        /// <summary>Löscht eine Datei; in einer Transaktion wird sie bis zum Abschluss gesichert.</summary>
        public void Delete(string path)
        {
            var t = GibTeilnahme();
            if (t == null)
            {
                File.Delete(path);
                return;
            }
            if (!File.Exists(path))
                return;
            string sicherung = Path.Combine(Path.GetTempPath(), "TxFileManager." + Guid.NewGuid().ToString("N"));
            File.Move(path, sicherung);
            t.Schritte.Add(new Schritt { Art = SchrittArt.Geloescht, Pfad = path, Sicherung = sicherung });
        }

        /// <summary>Verschiebt eine Datei; in einer Transaktion wird sie beim Zurückrollen zurückverschoben.</summary>
        public void Move(string srcFileName, string destFileName)
        {
            File.Move(srcFileName, destFileName);
            var t = GibTeilnahme();
            if (t != null)
                t.Schritte.Add(new Schritt { Art = SchrittArt.Verschoben, Pfad = srcFileName, Ziel = destFileName });
        }

        /// <summary>Legt ein Verzeichnis an; in einer Transaktion wird es beim Zurückrollen wieder entfernt.</summary>
        public void CreateDirectory(string path)
        {
            var t = GibTeilnahme();
            bool vorhanden = Directory.Exists(path);
            Directory.CreateDirectory(path);
            if (t != null && !vorhanden)
                t.Schritte.Add(new Schritt { Art = SchrittArt.VerzeichnisAngelegt, Pfad = path });
        }

        private Teilnahme GibTeilnahme()
        {
            var transaktion = Transaction.Current;
            if (transaktion == null)
                return null;
            string id = transaktion.TransactionInformation.LocalIdentifier;
            lock (_teilnahmen)
            {
                if (!_teilnahmen.TryGetValue(id, out var t))
                {
                    t = new Teilnahme(this, id);
                    _teilnahmen[id] = t;
                    transaktion.EnlistVolatile(t, EnlistmentOptions.None);
                }
                return t;
            }
        }

        private enum SchrittArt { Geloescht, Verschoben, VerzeichnisAngelegt }

        private class Schritt
        {
            public SchrittArt Art;
            public string Pfad;
            public string Ziel;
            public string Sicherung;
        }

        private class Teilnahme : IEnlistmentNotification
        {
            private readonly TxFileManager _manager;
            private readonly string _id;
            public readonly List<Schritt> Schritte = new List<Schritt>();

            public Teilnahme(TxFileManager manager, string id)
            {
                _manager = manager;
                _id = id;
            }

            public void Prepare(PreparingEnlistment preparingEnlistment)
            {
                preparingEnlistment.Prepared();
            }

            public void Commit(Enlistment enlistment)
            {
                foreach (var s in Schritte)
                    if (s.Art == SchrittArt.Geloescht && File.Exists(s.Sicherung))
                        File.Delete(s.Sicherung);
                Beenden(enlistment);
            }

            public void Rollback(Enlistment enlistment)
            {
                for (int i = Schritte.Count - 1; i >= 0; i--)
                {
                    var s = Schritte[i];
                    switch (s.Art)
                    {
                        case SchrittArt.Geloescht:
                            File.Move(s.Sicherung, s.Pfad);
                            break;
                        case SchrittArt.Verschoben:
                            File.Move(s.Ziel, s.Pfad);
                            break;
                        case SchrittArt.VerzeichnisAngelegt:
                            if (Directory.Exists(s.Pfad) && Directory.GetFileSystemEntries(s.Pfad).Length == 0)
                                Directory.Delete(s.Pfad);
                            break;
                    }
                }
                Beenden(enlistment);
            }

            public void InDoubt(Enlistment enlistment)
            {
                Rollback(enlistment);
            }

            private void Beenden(Enlistment enlistment)
            {
                lock (_manager._teilnahmen)
                    _manager._teilnahmen.Remove(_id);
                enlistment.Done();
            }
        }
    }
}

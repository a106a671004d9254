-- Zeile in T_Allgemeine_Parameter (cvUDV.mdb), die die Übersetzung (MoRE_UebersetzungDaten.uebersetze) liest: die Abfrage
-- der Trigger (Spalten schema, tabelle, trigger_name), die während der Übersetzung abgeschaltet werden; ohne Trigger
-- bricht die Übersetzung ab. Kommentarzeilen vor dem Ausführen entfernen, Jet-SQL kennt keine.

INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Übersetzung > Trigger', 'SELECT DISTINCT event_object_schema AS schema, event_object_table AS tabelle, trigger_name FROM information_schema.triggers WHERE event_object_schema NOT IN (''pg_catalog'', ''information_schema'')');

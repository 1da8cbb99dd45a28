/*
 * Loads settings from one config file into fields that the getters below return. The constructor
 * builds the file path and has NormalizeConfigFile rewrite the file first. It then reads each key
 * through ConfigWriter and maps raw values to StringTable strings. One outer try wraps the whole
 * load, so any uncaught exception stops it and leaves the remaining fields at their defaults:
 * empty strings, enabled true, hasHosts false and hosts null.
 */
using System;
using System.IO;
using System.Collections;
namespace App
{
internal class ServerConfig {
/// <summary>
/// Set only when the host list value is non-empty; it stays false alongside a null hosts array.
/// </summary>
private bool hasHosts;

private string[] hosts;

private string serverUrl = string.Empty;

private string positionX = string.Empty;

private string positionY = string.Empty;

private string protocol = string.Empty;

private string alignment = string.Empty;

private string displayMode = string.Empty;

private string label = string.Empty;

private string notes = string.Empty;

private string lastError = string.Empty;

private bool enabled = true;

public ServerConfig()
{
try
{
string appDataPath = PathHelper.GetAppDataPath(StringTable.ReadString(25988));
string configPath = string.Concat(appDataPath, StringTable.ReadString(43832));
// Normalizing before ConfigWriter opens the file means every read below sees a single line per
// key.
NormalizeConfigFile(configPath);
ConfigWriter ini = new ConfigWriter(configPath);
try
{
// A missing or unparsable value is swallowed here, so enabled keeps its initial true.
enabled = bool.Parse(ini.ReadValue(StringTable.ReadString(43853), StringTable.ReadString(43874)));
}
catch (Exception)
{
}
string errorCode;
try
{
errorCode = ini.ReadValue(StringTable.ReadString(43853), StringTable.ReadString(43879));
// An unparsable code gets the same text as codes 1 and 8 and any unknown code in GetErrorText.
lastError = GetErrorText(int.Parse(errorCode));
}
catch (Exception)
{
lastError = StringTable.ReadString(28829);
}
serverUrl = ini.ReadValue(StringTable.ReadString(43853), StringTable.ReadString(43918));
protocol = ini.ReadValue(StringTable.ReadString(43853), StringTable.ReadString(32396));
// Only this one stored value maps to a protocol string; every other value, including empty, leaves
// protocol empty.
if (string.Equals(protocol, StringTable.ReadString(2472)))
{
protocol = StringTable.ReadString(27485);
}
else
{
protocol = "";
}
string xValue = ini.ReadValue(StringTable.ReadString(43853), StringTable.ReadString(43951));
int x;
int xOffset;
int xPosition;
try
{
if (xValue != "")
{
x = int.Parse(xValue);
// Stored values above 60000 are folded back from the top of a 16-bit range, or above 100000 from
// 131072, then scaled. Example: 65000 gives 536, then 53, then a position of 47; 130000 gives
// 1072, then 107, then -7.
if (x > 60000)
{
if (x > 60000 && x < 100000)
{
x = 65536 - x;
}
else if (x > 100000)
{
x = 131072 - x;
}
xOffset = x / 10;
xPosition = 100 - xOffset;
positionX = xPosition.ToString();
}
else
{
// Smaller values are scaled and shifted up instead: 500 gives 150, and -50 gives 95.
int xShifted = x / 10 + 100;
positionX = xShifted.ToString();
}
}
}
catch (Exception)
{
}
string yValue = ini.ReadValue(StringTable.ReadString(43853), StringTable.ReadString(43982));
int y;
int yOffset;
int yPosition;
try
{
// Same folding and scaling as the X value; see the worked numbers there.
if (yValue != "")
{
y = int.Parse(yValue);
if (y > 60000)
{
if (y > 60000 && y < 100000)
{
y = 65536 - y;
}
else if (y > 100000)
{
y = 131072 - y;
}
yOffset = y / 10;
yPosition = 100 - yOffset;
positionY = yPosition.ToString();
}
else
{
int yShifted = y / 10 + 100;
positionY = yShifted.ToString();
}
}
}
catch (Exception)
{
}
string alignValue = ini.ReadValue(StringTable.ReadString(43853), StringTable.ReadString(44009));
// A value that matches none of the three cases leaves alignment empty.
if (string.Equals(alignValue, StringTable.ReadString(2475)))
{
alignment = StringTable.ReadString(35382);
}
else if (string.Equals(alignValue, StringTable.ReadString(2472)))
{
alignment = StringTable.ReadString(35393);
}
else if (string.Equals(alignValue, StringTable.ReadString(86)))
{
alignment = StringTable.ReadString(27761);
}
displayMode = ini.ReadValue(StringTable.ReadString(43853), StringTable.ReadString(44038));
// Unlike alignment, display mode always gets a value; the last branch is the fallback.
if (string.Equals(displayMode, StringTable.ReadString(2472)))
{
displayMode = StringTable.ReadString(35058);
}
else if (string.Equals(displayMode, StringTable.ReadString(86)))
{
displayMode = StringTable.ReadString(28326);
}
else
{
displayMode = StringTable.ReadString(28792);
}
string modeOverride = ini.ReadValue(StringTable.ReadString(43853), StringTable.ReadString(44073));
// This second key runs after the mapping above and forces the fallback mode, whatever the first
// key held.
if (string.Equals(modeOverride, StringTable.ReadString(2472)))
{
displayMode = StringTable.ReadString(28792);
}
string hostList = ini.ReadValue(StringTable.ReadString(43853), StringTable.ReadString(44098));
if (hostList != "")
{
hasHosts = true;
char[] separators = new char[1];
separators[0] = ';';
// Split keeps empty entries, so "a;;b" yields three elements, one of them empty.
hosts = hostList.Split(separators);
}
label = ini.ReadValue(StringTable.ReadString(43853), StringTable.ReadString(44121));
// Reached only when every step above succeeded without an uncaught exception.
File.SetAttributes(configPath, FileAttributes.Normal);
}
catch (Exception)
{
}
}

public string GetServerUrl()
{
return serverUrl;
}

public string GetLastError()
{
return lastError;
}

public bool IsEnabled()
{
return enabled;
}

public bool HasHosts()
{
return hasHosts;
}

public string GetProtocol()
{
return protocol;
}

public string GetAlignment()
{
return alignment;
}

public string GetPositionX()
{
return positionX;
}

public string GetPositionY()
{
return positionY;
}

public string GetDisplayMode()
{
return displayMode;
}

public string GetLabel()
{
return label;
}

public string[] GetHosts()
{
return hosts;
}

public string GetNotes()
{
return notes;
}

/// <summary>
/// Rewrites the file in place with one line per key. Lines containing one marker string are
/// dropped, as are blank lines. Lines containing the separator marker are split at the first '='.
/// For a repeated key, a later non-empty value replaces the earlier one, but a later empty value is
/// ignored. Nothing is done if the file does not exist.
/// </summary>
private static void NormalizeConfigFile(string path)
{
Hashtable entries = new Hashtable();
FileInfo file = new FileInfo(path);
if (file.Exists)
{
StreamReader reader = new StreamReader(file.FullName);
string line = "";
while ((line = reader.ReadLine()) != null)
{
if (!line.Contains(StringTable.ReadString(23507)))
{
if (line.Trim().Length >= 1)
{
if (line.Contains(StringTable.ReadString(38650)))
{
string key = line.Substring(0, line.IndexOf('='));
string value = line.Substring(line.IndexOf('=') + 1);
if (entries.ContainsKey(key))
{
if (value == null || value.Length < 1)
{
continue;
}
entries.Remove(key);
}
entries.Add(key, value);
}
}
}
}
// The reader must be closed before the StreamWriter reopens the same path for writing.
reader.Close();
StreamWriter writer = new StreamWriter(file.FullName);
// A fixed first line is written, then the entries. Hashtable key order is unspecified, so the
// original line order is not kept.
writer.WriteLine(StringTable.ReadString(38653));
IEnumerator keys = entries.Keys.GetEnumerator();
try
{
while (keys.MoveNext())
{
string entryKey = (string) keys.Current;
writer.WriteLine(string.Concat(entryKey, StringTable.ReadString(38650), entries[entryKey]));
}
}
finally
{
IDisposable disposable = keys as IDisposable;
if (disposable != null)
{
disposable.Dispose();
}
}
writer.Flush();
writer.Close();
}
}

/// <summary>
/// Codes 0 to 54 map to texts, and some texts are shared: 0 and 54, 44 and 51, and 1, 8 and the
/// default.
/// </summary>
private string GetErrorText(int errorCode)
{
switch (errorCode)
{
case 0:
return StringTable.ReadString(43343);
case 1:
return StringTable.ReadString(28829);
case 2:
return StringTable.ReadString(43352);
case 3:
return StringTable.ReadString(43363);
case 4:
return StringTable.ReadString(43380);
case 5:
return StringTable.ReadString(43395);
case 6:
return StringTable.ReadString(43400);
case 7:
return StringTable.ReadString(43411);
case 8:
return StringTable.ReadString(28829);
case 9:
return StringTable.ReadString(43422);
case 10:
return StringTable.ReadString(43439);
case 11:
return StringTable.ReadString(43462);
case 12:
return StringTable.ReadString(43467);
case 13:
return StringTable.ReadString(43472);
case 14:
return StringTable.ReadString(43477);
case 15:
return StringTable.ReadString(43482);
case 16:
return StringTable.ReadString(43487);
case 17:
return StringTable.ReadString(43492);
case 18:
return StringTable.ReadString(43501);
case 19:
return StringTable.ReadString(43510);
case 20:
return StringTable.ReadString(43515);
case 21:
return StringTable.ReadString(43520);
case 22:
return StringTable.ReadString(43525);
case 23:
return StringTable.ReadString(43530);
case 24:
return StringTable.ReadString(43535);
case 25:
return StringTable.ReadString(43540);
case 26:
return StringTable.ReadString(43547);
case 27:
return StringTable.ReadString(43558);
case 28:
return StringTable.ReadString(43569);
case 29:
return StringTable.ReadString(43580);
case 30:
return StringTable.ReadString(43591);
case 31:
return StringTable.ReadString(43602);
case 32:
return StringTable.ReadString(43613);
case 33:
return StringTable.ReadString(43624);
case 34:
return StringTable.ReadString(43637);
case 35:
return StringTable.ReadString(43648);
case 36:
return StringTable.ReadString(43659);
case 37:
return StringTable.ReadString(43670);
case 38:
return StringTable.ReadString(43681);
case 39:
return StringTable.ReadString(43692);
case 40:
return StringTable.ReadString(43703);
case 41:
return StringTable.ReadString(43714);
case 42:
return StringTable.ReadString(43725);
case 43:
return StringTable.ReadString(43736);
case 44:
return StringTable.ReadString(43749);
case 45:
return StringTable.ReadString(43754);
case 46:
return StringTable.ReadString(43759);
case 47:
return StringTable.ReadString(43764);
case 48:
return StringTable.ReadString(43769);
case 49:
return StringTable.ReadString(43774);
case 50:
return StringTable.ReadString(43779);
case 51:
return StringTable.ReadString(43749);
case 52:
return StringTable.ReadString(43784);
case 53:
return StringTable.ReadString(43807);
case 54:
return StringTable.ReadString(43343);
default:
return StringTable.ReadString(28829);
}
}
}
}

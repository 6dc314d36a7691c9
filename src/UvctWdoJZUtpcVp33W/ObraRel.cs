using System;
using System.Collections;
using System.IO;
using static btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9;
namespace UvctWdoJZUtpcVp33W {
internal sealed partial class jhWuqa56irHX3WgVSb{
internal sealed partial class QgeoUjG7FXPoMfGGkj{
public jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn BuildSettingsDocument() {
jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn document = new jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn();
jhWuqa56irHX3WgVSb.sqdQKCkX48PiOv9LrC settings = new jhWuqa56irHX3WgVSb.sqdQKCkX48PiOv9LrC(GXRNFAoi8iN(136512));
string machineHex = "";
int index;
for (index = 0; index < UqBN5o2kD4r.tmapPgbym2().Length; index++) {
machineHex += UqBN5o2kD4r.tmapPgbym2()[index].ToString(GXRNFAoi8iN(126218));
}
settings.K74NynCt1ec(GXRNFAoi8iN(133342), machineHex, "");
settings.K74NynCt1ec(GXRNFAoi8iN(134510), VRCNQrGhqSj.ToString(), "");
// Year, month and day are each formatted separately and concatenated into one value.
settings.K74NynCt1ec(GXRNFAoi8iN(134552), tnoNQK7lgc1.Year.ToString(GXRNFAoi8iN(126226)) + tnoNQK7lgc1.Month.ToString(GXRNFAoi8iN(126234)) + tnoNQK7lgc1.Day.ToString(GXRNFAoi8iN(126234)), "");
settings.K74NynCt1ec(GXRNFAoi8iN(135564), S04NQuYMCJE.ToString(), "");
settings.K74NynCt1ec(GXRNFAoi8iN(134354), UDLN5WnhQMo.ToString(), "");
settings.K74NynCt1ec(GXRNFAoi8iN(134392), FmPN5FXi6xM.ToString(), "");
settings.K74NynCt1ec(GXRNFAoi8iN(134430), cdcN5MEkoWi.ToString(), "");
settings.K74NynCt1ec(GXRNFAoi8iN(134472), O7sN5UKPkyx.ToString(), "");
settings.K74NynCt1ec(GXRNFAoi8iN(135614), l3tNQVoRGbs.ToString(), "");
settings.K74NynCt1ec(GXRNFAoi8iN(135668), gKDNQtdWXII.ToString(), "");
settings.K74NynCt1ec(GXRNFAoi8iN(135718), k6rNQxANfHg.ToString(), "");
settings.K74NynCt1ec(GXRNFAoi8iN(135350), vRFN5zuex5p.ToString(), "");
// This field is replaced with fresh bytes on every build, so each settings file gets a new value,
// which is also stored on the object.
dkTNQNKi4GB = new jhWuqa56irHX3WgVSb.M9NDhEax6DmdIyx38T().tmapPgbym2();
settings.K74NynCt1ec(GXRNFAoi8iN(136548), Convert.ToBase64String(dkTNQNKi4GB), "");
settings.K74NynCt1ec(GXRNFAoi8iN(135412), oIXNQJrMoSu.ToString(), "");
settings.K74NynCt1ec(GXRNFAoi8iN(135484), p4NNQZfMtHu.ToString(), "");
settings.K74NynCt1ec(GXRNFAoi8iN(135040), LvZN5Rc9q3h.ToString(), "");
settings.K74NynCt1ec(GXRNFAoi8iN(135088), K6NN5s6kkpD.ToString(), "");
MemoryStream layoutStream = new MemoryStream();
StreamWriter layoutWriter = new StreamWriter(layoutStream);
a3rNQ1EHp7C.IDqNXOmNwyo(layoutWriter);
string layoutHex = "";
// Each byte becomes a fixed-format text pair, so the layout can be stored as an ordinary attribute
// value.
foreach (byte layoutByte in layoutStream.ToArray()) {
layoutHex += layoutByte.ToString(GXRNFAoi8iN(126218));
}
// The layout bytes are read before the writer is closed.
layoutWriter.Close();
layoutStream.Close();
settings.K74NynCt1ec(GXRNFAoi8iN(136596), layoutHex, "");
settings.K74NynCt1ec(GXRNFAoi8iN(136468), tAINQ94js3W, "");
string entries = "";
IDictionaryEnumerator entry = eVVNQmWrDLO.GetEnumerator();
while (entry.MoveNext()) {
// Keys and values are escaped before joining because the same separator string marks the end of
// each key and each value; an empty dictionary stores an empty string.
string entryKey = entry.Key.ToString().Replace(GXRNFAoi8iN(782), GXRNFAoi8iN(133506)).Replace(GXRNFAoi8iN(127012), GXRNFAoi8iN(133522));
string entryValue = entry.Value.ToString().Replace(GXRNFAoi8iN(782), GXRNFAoi8iN(133506)).Replace(GXRNFAoi8iN(127012), GXRNFAoi8iN(133522));
entries = entries + entryKey + GXRNFAoi8iN(127012) + entryValue + GXRNFAoi8iN(127012);
}
entries = entries.Replace(GXRNFAoi8iN(133538), GXRNFAoi8iN(133544));
settings.K74NynCt1ec(GXRNFAoi8iN(133550), entries, "");
document.FZVBOdAhQa().s4YNyhYOf36(settings);
return document;
}
public byte[] GetProjectData() {
jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn document = EkbNSuCwJaD(false, false);
MemoryStream stream = new MemoryStream();
StreamWriter writer = new StreamWriter(stream);
document.IDqNXOmNwyo(writer);
jhWuqa56irHX3WgVSb encoder = new jhWuqa56irHX3WgVSb();
return encoder.YMDNMS6eNe6(stream, true);
}
public byte[] GetProjectDataWithOptionA() {
jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn document = EkbNSuCwJaD(true, false);
MemoryStream stream = new MemoryStream();
StreamWriter writer = new StreamWriter(stream);
document.IDqNXOmNwyo(writer);
jhWuqa56irHX3WgVSb encoder = new jhWuqa56irHX3WgVSb();
return encoder.YMDNMS6eNe6(stream, true);
}
public byte[] GetProjectDataWithOptionB() {
jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn document = EkbNSuCwJaD(false, true);
MemoryStream stream = new MemoryStream();
StreamWriter writer = new StreamWriter(stream);
document.IDqNXOmNwyo(writer);
jhWuqa56irHX3WgVSb encoder = new jhWuqa56irHX3WgVSb();
return encoder.YMDNMS6eNe6(stream, true);
}
public byte[] GetSettingsData() {
jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn document = BuildSettingsDocument();
MemoryStream stream = new MemoryStream();
StreamWriter writer = new StreamWriter(stream);
document.IDqNXOmNwyo(writer);
jhWuqa56irHX3WgVSb encoder = new jhWuqa56irHX3WgVSb();
return encoder.YMDNMS6eNe6(stream, true);
}
public static byte[] eFANStW2Tu3(jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn document) {
MemoryStream stream = new MemoryStream();
StreamWriter writer = new StreamWriter(stream);
document.IDqNXOmNwyo(writer);
jhWuqa56irHX3WgVSb encoder = new jhWuqa56irHX3WgVSb();
return encoder.YMDNMS6eNe6(stream, true);
}
public void SaveSettings(string path) {
byte[] data = GetSettingsData();
// The settings are encoded with flag true, then wrapped with a second value and encoded again with
// flag false.
data = WrapSettingsData(data);
FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
file.Write(data, 0, data.Length);
file.Close();
}
public byte[] WrapSettingsData(byte[] data) {
jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn document = new jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn();
jhWuqa56irHX3WgVSb.sqdQKCkX48PiOv9LrC element = new jhWuqa56irHX3WgVSb.sqdQKCkX48PiOv9LrC(GXRNFAoi8iN(136636));
element.K74NynCt1ec(GXRNFAoi8iN(136684), Convert.ToBase64String(data), "");
element.K74NynCt1ec(GXRNFAoi8iN(136714), Convert.ToBase64String(mcWNQ2buZD2), "");
document.FZVBOdAhQa().s4YNyhYOf36(element);
MemoryStream stream = new MemoryStream();
StreamWriter writer = new StreamWriter(stream);
document.IDqNXOmNwyo(writer);
jhWuqa56irHX3WgVSb encoder = new jhWuqa56irHX3WgVSb();
// Unlike the other encoders, this call passes false.
return encoder.YMDNMS6eNe6(stream, false);
}
public void SaveProjectData(string path) {
byte[] data = GetProjectData();
FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
file.Write(data, 0, data.Length);
file.Close();
}
public string ToRelativePath(string projectPath, string filePath) {
try {
// The test is a substring search on upper-cased folders, each ending in a separator, so a file in
// the project folder or any folder below it matches, while a sibling folder whose name merely
// starts the same does not. Any exception falls back to the unchanged path.
if ((Path.GetDirectoryName(filePath.Replace(GXRNFAoi8iN(724), "").Replace(GXRNFAoi8iN(730), "")).ToUpper() + GXRNFAoi8iN(1032)).IndexOf((Path.GetDirectoryName(projectPath) + GXRNFAoi8iN(1032)).ToUpper()) >= 0) {
// The cut uses the length of the project folder as given, not upper-cased, so it assumes the file
// path starts with that folder in the same form; the leading separator left over is trimmed next.
string relative = filePath.Substring(Path.GetDirectoryName(projectPath).Length);
return relative.Trim('\\');
}
return filePath;
} catch {
return filePath;
}
}
public string dOONSo7N0D4(string projectPath, string filePath) {
try {
// A path starting with '<' is returned untouched rather than joined to the project folder.
if (filePath != null && filePath.Length > 0 && filePath[0] == '<') {
return filePath;
}
if (!Path.IsPathRooted(filePath.Replace(GXRNFAoi8iN(724), "").Replace(GXRNFAoi8iN(730), ""))) {
// Only paths that are not rooted once the removed characters are stripped are joined to the
// project folder; rooted paths come back unchanged.
return Path.GetDirectoryName(projectPath) + '\\' + filePath;
}
return filePath;
} catch {
return filePath;
}
}
public void SaveProject(string path, bool encoded) {
string originalFirstPath = lK6N5AX8g6j;
string originalSecondPath = Gv2NSYM1WWh;
string originalThirdPath = C7cNSW1A2ES;
string originalFourthPath = duNNSFU4pGJ;
string originalSixthPath = duQN5uKauEY;
// The trimmed value is kept as the restored original, so the trim outlasts the save while the
// relative form does not.
AQYN59KpZHr = AQYN59KpZHr.Trim();
string originalFifthPath = AQYN59KpZHr;
// Empty paths are skipped, so an unset path stays empty instead of becoming a folder name.
if (lK6N5AX8g6j.Length > 0) {
lK6N5AX8g6j = ToRelativePath(path, lK6N5AX8g6j);
}
if (Gv2NSYM1WWh.Length > 0) {
Gv2NSYM1WWh = ToRelativePath(path, Gv2NSYM1WWh);
}
if (C7cNSW1A2ES.Length > 0) {
C7cNSW1A2ES = ToRelativePath(path, C7cNSW1A2ES);
}
if (duNNSFU4pGJ.Length > 0) {
duNNSFU4pGJ = ToRelativePath(path, duNNSFU4pGJ);
}
if (AQYN59KpZHr.Length > 0) {
AQYN59KpZHr = ToRelativePath(path, AQYN59KpZHr);
}
if (duQN5uKauEY.Length > 0) {
duQN5uKauEY = ToRelativePath(path, duQN5uKauEY);
}
// The plain branch writes the document directly; the encoded branch writes the same content as
// built by GetProjectData.
if (!encoded) {
EkbNSuCwJaD(false, false).DAONX68uaBQ(path);
} else {
byte[] data = GetProjectData();
FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
file.Write(data, 0, data.Length);
file.Close();
}
// Every path field is put back to its full form after writing, so the relative forms live only
// inside the saved file.
lK6N5AX8g6j = originalFirstPath;
Gv2NSYM1WWh = originalSecondPath;
duQN5uKauEY = originalSixthPath;
AQYN59KpZHr = originalFifthPath;
C7cNSW1A2ES = originalThirdPath;
duNNSFU4pGJ = originalFourthPath;
}
}
}
}

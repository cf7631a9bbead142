/*
 * Confirms an erase by checking that read-back data has the expected length, between 512 bytes and
 * 64 MiB, and is uniformly 0x00 or uniformly 0xFF, throwing otherwise.
 */
using System.IO;
public static class EfsReadbackVerifier {
 public static long CheckRange(long bytes) { if (bytes<512||bytes>64*1024*1024) throw new InvalidDataException("EFS erase verification range is invalid."); return bytes; }
 /// <summary>
 /// A buffer that mixes 0x00 and 0xFF bytes also fails.
 /// </summary>
 public static void Verify(string label,long expected,byte[] data) { CheckRange(expected); if(data==null||data.LongLength!=expected) throw new IOException("EFS ERASE NOT VERIFIED: "+label+" read-back size mismatch."); bool zero=true,ff=true; foreach(byte value in data) { if(value!=0) zero=false; if(value!=255) ff=false; } if(!zero&&!ff) throw new IOException("EFS ERASE NOT VERIFIED: "+label+" still contains non-erased data. No success is confirmed."); }
}

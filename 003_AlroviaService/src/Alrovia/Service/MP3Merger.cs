/*
 * Joins several MP3 byte buffers into one buffer in memory. Merge trims each buffer's leading
 * ID3v2 tag and trailing 128-byte ID3v1 tag, and AudioParserMp3.ParseData reads the first frame's
 * header, CRC, side information and any Xing and LAME blocks into one AudioInfoMp3 per track.
 * Merge then appends the bytes after those headers. The frame, byte and length totals of all
 * tracks are added into the first track's AudioInfoMp3 and written back into its raw fields. That
 * rebuilt header is placed in front of the joined audio.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Media;

namespace Alrovia.Service
{
    /// <summary>
    /// Merger for MP3
    /// </summary>
    public class MP3Merger
    {
        /// <summary>
        /// Merge several audio tracks into one
        /// </summary>
        /// <param name="tracks">audio tracks</param>
        /// <returns>merged audio track</returns>
        public static AudioTrack Merge(IList<AudioTrack> tracks)
        {
            // A null or empty list yields null rather than an empty track, so callers must check
            // the result.
            if (tracks == null || tracks.Count <= 0)
            {
                return null;
            }

            // One AudioInfoMp3 is created per track up front, so entry i always lines up with
            // tracks[i]. Entries for tracks whose Data is null, or whose parse stops early, keep
            // the constructor's -1 defaults.
            IList<AudioInfoMp3> audioInfoMp3List = new List<AudioInfoMp3>(tracks.Count);
            for (int i = 0; i < tracks.Count; ++i)
            {
                audioInfoMp3List.Add(new AudioInfoMp3());
            }

            MemoryStream musicMS = new MemoryStream();
            for (int i = 0; i < tracks.Count; ++i)
            {
                byte[] audioData = tracks[i].Data;
                if (audioData != null)
                {
                    // The two sizes bound the audio between the tags. Example: a 1000-byte buffer
                    // with a 267-byte leading tag and a trailing tag gives a view of 1000 - 267 -
                    // 128 = 605 bytes starting at offset 267.
                    int headerSize = GetHeaderSize(audioData);
                    int footerSize = GetFooterSize(audioData);

                    // The stream is only a view over audioData between the tags; its Length is the
                    // count passed in, so audioBytes receives exactly those bytes.
                    MemoryStream oneAudioStream = new MemoryStream(audioData, headerSize, audioData.Length - headerSize - footerSize);
                    byte[] audioBytes = new byte[oneAudioStream.Length];
                    oneAudioStream.Read(audioBytes, 0, audioBytes.Length);
                    // ParseData reads only the headers of the first frame. When it returns false,
                    // no bytes of this track reach the output; the track is only logged.
                    if (AudioParserMp3.ParseData(audioBytes, audioInfoMp3List[i]))
                    {
                        // Query and read all the items in Music Data
                        int skipLength = (i > 0 && audioInfoMp3List[i].xing_header == null) ? 0 : audioInfoMp3List[i].GetLength();
                        // skipLength is the byte size of the parsed headers. Track 0 always drops
                        // them because entry 0's headers are re-emitted in front later. Later
                        // tracks drop them only when a Xing block was found; otherwise their first
                        // frame is ordinary audio and is kept whole. Example: a stereo MPEG-1
                        // frame without CRC or Xing has 4 + 32 = 36 header bytes, which are
                        // skipped for track 0 and kept for track 1.
                        musicMS.Write(audioBytes, skipLength, audioBytes.Length - skipLength);
                    }
                    else
                    {
                        ClientLog.GetInstance().AddLog("[MP3Merger] Bad mp3 header found.", "Merge");
                    }
                    oneAudioStream.Close();
                    oneAudioStream.Dispose();
                }
            }

            // The loop starts at 1 because entry 0 is the accumulator: only its headers are
            // written to the result, so every later track's counts are added into it. Example:
            // frame counts 300 and 200 leave entry 0 with 500.
            for (int i = 1; i < audioInfoMp3List.Count; ++i)
            {
                audioInfoMp3List[0].frame_count += audioInfoMp3List[i].frame_count;
                audioInfoMp3List[0].byte_count += audioInfoMp3List[i].byte_count;
                audioInfoMp3List[0].music_length += audioInfoMp3List[i].music_length;
            }
            // Each Update call copies a total into its big-endian byte field. It does so only if
            // that field was present in track 0's headers and the total is not negative; otherwise
            // the bytes read from the file stay unchanged.
            audioInfoMp3List[0].UpdateFrameCount();
            audioInfoMp3List[0].UpdateByteCount();
            audioInfoMp3List[0].UpdateMusicLength();
            // The seek table read from track 0 describes that track alone, so it is dropped and
            // its flag is cleared before the header is rebuilt.
            audioInfoMp3List[0].RemoveToc();

            // Get byte array
            byte[] musicB = new byte[(int)musicMS.Length];
            // Set the position to zero to read from the beginning.
            musicMS.Position = 0;
            musicMS.Read(musicB, 0, musicB.Length);
            musicMS.Close();
            musicMS.Dispose();

            MemoryStream fileMS = new MemoryStream();
            // The rebuilt header goes first, followed by all kept audio bytes. Header blocks that
            // ParseData never created are left out of headerB.
            byte[] headerB = audioInfoMp3List[0].ToBuffer();
            fileMS.Write(headerB, 0, headerB.Length);
            fileMS.Write(musicB, 0, musicB.Length);

            //转换byte数组
            byte[] audioB = new byte[(int)fileMS.Length];
            fileMS.Position = 0;
            fileMS.Read(audioB, 0, audioB.Length);
            fileMS.Close();
            fileMS.Dispose();
            var audioTrack = new AudioTrack{Data = audioB};
            return audioTrack;
        }

        /// <summary>
        /// Get ID-3 tag size in the ending
        /// </summary>
        /// <param name="buff">buffer</param>
        /// <returns>size</returns>
        private static int GetFooterSize(byte[] buff)
        {
            // A buffer shorter than the fixed 128-byte trailing tag cannot hold one, so nothing is
            // trimmed.
            if (buff.Length < 128)
            {
                return 0;
            }
            // If present, the tag fills exactly the last 128 bytes, and its three marker bytes sit
            // at the start of that block. Example: a 5000-byte buffer is checked at offset 4872.
            int index = buff.Length - 128;
            if (buff[index] == 0x54 && buff[index + 1] == 0x41 && buff[index + 2] == 0x47)
            {
                return 128;
            }
            return 0;
        }

        /// <summary>
        /// Get ID-3 tag size in the beginning
        /// </summary>
        /// <param name="buff">buffer</param>
        /// <returns>size</returns>
        private static int GetHeaderSize(byte[] buff)
        {
            // Fewer than 10 bytes cannot hold the tag header, so nothing is trimmed.
            if (buff.Length < 10)
            {
                return 0;
            }
            int size = 0;
            // The marker in bytes 0-2 means a 10-byte tag header followed by a body whose size is
            // stored synchsafe in bytes 6-9. Without the marker the size stays 0 and nothing is
            // trimmed.
            if (buff[0] == 0x49 && buff[1] == 0x44 && buff[2] == 0x33)
            {
                size = 10;
                bool extHeader = BitSet(buff[5], 6);
                // Example: bytes 00 00 02 01 at positions 6-9 give 2 * 128 + 1 = 257, so 10 + 257
                // = 267 leading bytes are trimmed.
                size += ConvertToSynchsafeInt(buff, 6);

                if (extHeader)
                {
                    // Extended header is already counted in the tag size
                }
            }
            return size;
        }

        /// <summary>
        /// Tests bit pos, counted from the least significant bit. Positions outside 0-7 return
        /// false rather than testing a shifted mask. Example: b = 0x40 with pos 6 gives true.
        /// </summary>
        private static bool BitSet(byte b, int pos)
        {
            bool result = false;
            if (pos >= 0 && pos < 8)
            {
                result = ((b & (1 << pos)) != 0);
            }
            return result;
        }

        /// <summary>
        /// Reads four bytes starting at index as a 28-bit big-endian value, in which each byte
        /// contributes only its low 7 bits. b must hold index + 3; GetHeaderSize ensures this by
        /// requiring 10 bytes.
        /// </summary>
        private static int ConvertToSynchsafeInt(byte[] b, int index)
        {
            int result = 0;
            for (int i = index; i < index + 4; ++i)
            {
                // For the four bytes in order the shift is 21, 14, 7 and 0, so the first byte is
                // the most significant.
                result += ((b[i] & 0x7F) << (3 + index - i) * 7);
            }
            return result;
        }

        /// <summary>
        /// Buffer for audio info of mp3
        /// </summary>
        class AudioInfoMp3
        {
            /// <summary>
            /// MPEG audio version
            /// </summary>
            public enum AudioVersion
            {
                /// <summary>
                /// The values equal the two version bits (bits 3-4) of the frame header's second
                /// byte, so ParseData casts those bits directly into this enum.
                /// </summary>
                MPEG_Version_2_5 = 0x00,
                MPEG_Version_Reserved = 0x01,
                MPEG_Version_2 = 0x02,
                MPEG_Version_1 = 0x03,
            };

            /// <summary>
            /// MPEG audio layer
            /// </summary>
            public enum AudioLayer
            {
                /// <summary>
                /// The values equal bits 1-2 of the frame header's second byte and are cast
                /// directly.
                /// </summary>
                MPEG_Layer_Reserved = 0x00,
                MPEG_Layer_III = 0x01,
                MPEG_Layer_II = 0x02,
                MPEG_Layer_I = 0x03,
            };

            /// <summary>
            /// Channel mode
            /// </summary>
            public enum ChannelMode
            {
                /// <summary>
                /// The values equal the top two bits of the frame header's fourth byte.
                /// </summary>
                Channel_Stereo = 0x00,
                Channel_JointStereo = 0x01,
                Channel_DualMono = 0x02,
                Channel_Mono = 0x03,
            }

            /// <summary>
            /// Emphasis
            /// </summary>
            public enum Emphasis
            {
                /// <summary>
                /// The values equal the low two bits of the frame header's fourth byte.
                /// </summary>
                Emphasis_None = 0x00,
                Emphasis_50_15 = 0x01,
                Emphasis_Reserved = 0x02,
                Emphasis_CCIT_J17 = 0x03,
            }

            /// <summary>
            /// Bit rate mode
            /// modes not included may be considered CBR
            /// </summary>
            public enum BitrateMode
            {
                /// <summary>
                /// The values equal the low four bits of the LAME tag_and_vbr_method byte. Any
                /// other nibble is still cast into this enum unnamed.
                /// </summary>
                BitrateMode_CBR = 0x01,
                BitrateMode_ABR = 0x02,
                BitrateMode_VBR1 = 0x03,    // VBR mode 1 (rh)
                BitrateMode_VBR2 = 0x04,    // VBR mode 2 (mtrh)
                BitrateMode_VBR3 = 0x05,    // VBR mode 3 (mt)
                BitrateMode_VBR4 = 0x06,    // VBR mode 4
                BitrateMode_CBR2 = 0x08,    // 2-pass CBR
                BitrateMode_ABR2 = 0x09,    // 2-pass ABR
                BitrateMode_Reserved = 0x0F
            }

            public AudioVersion audio_version { get; set; }
            public AudioLayer audio_layer { get; set; }
            public int bit_rate { get; set; }
            public int sample_rate { get; set; }
            public bool padding { get; set; }
            public ChannelMode channel_mode { get; set; }
            public Emphasis emphasis { get; set; }
            /// <summary>
            /// frame_count and byte_count come from the Xing block and stay -1 when it lacks those
            /// fields. Merge sums them across tracks.
            /// </summary>
            public int frame_count { get; set; }
            public int byte_count { get; set; }
            public int quality { get; set; }
            public BitrateMode bitrate_mode { get; set; }
            public int lame_bit_rate { get; set; }
            /// <summary>
            /// music_length comes from the LAME block. ParseData sets it to 0 only when that field
            /// is actually read.
            /// </summary>
            public int music_length { get; set; }
            public Mp3Header mp3_header { get; set; }
            public XingHeader xing_header { get; set; }
            public LAMEHeader lame_header { get; set; }

            /// <summary>
            /// Every numeric field starts at -1 and every header at null. After parsing, -1
            /// therefore means the value was not found and null means the block was absent; the
            /// Update methods rely on both.
            /// </summary>
            public AudioInfoMp3()
            {
                audio_version = AudioVersion.MPEG_Version_Reserved;
                audio_layer = AudioLayer.MPEG_Layer_Reserved;
                bit_rate = -1;
                sample_rate = -1;
                padding = false;
                channel_mode = ChannelMode.Channel_Mono;
                emphasis = Emphasis.Emphasis_None;
                frame_count = -1;
                byte_count = -1;
                quality = -1;
                bitrate_mode = BitrateMode.BitrateMode_Reserved;
                lame_bit_rate = -1;
                music_length = -1;

                mp3_header = null;
                xing_header = null;
                lame_header = null;
            }

            /// <summary>
            /// Returns the number of bytes ParseData consumed from the start of the audio: the
            /// frame header block, plus the Xing and LAME blocks when present. Merge skips this
            /// many bytes.
            /// </summary>
            public int GetLength()
            {
                return (mp3_header == null ? 0 : mp3_header.GetLength())
                    + (xing_header == null ? 0 : xing_header.GetLength())
                    + (lame_header == null ? 0 : lame_header.GetLength());
            }

            /// <summary>
            /// Writes the blocks in the same order ParseData reads them. The output length
            /// therefore equals GetLength() for the current fields, which is 100 bytes shorter
            /// after RemoveToc if the table was present.
            /// </summary>
            public byte[] ToBuffer()
            {
                MemoryStream ms = new MemoryStream();
                if (mp3_header != null)
                {
                    byte[] tmpByte = mp3_header.ToBuffer();
                    ms.Write(tmpByte, 0, tmpByte.Length);
                }

                if (xing_header != null)
                {
                    byte[] tmpByte = xing_header.ToBuffer();
                    ms.Write(tmpByte, 0, tmpByte.Length);
                }

                if (lame_header != null)
                {
                    byte[] tmpByte = lame_header.ToBuffer();
                    ms.Write(tmpByte, 0, tmpByte.Length);
                }

                byte[] result = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(result, 0, result.Length);
                ms.Close();
                ms.Dispose();

                return result;
            }

            /// <summary>
            /// Stores frame_count big-endian in the Xing field. It returns false and writes nothing
            /// when the Xing block or its frame count field is missing, or when the value is
            /// negative. Example: 500 becomes 00 00 01 F4.
            /// </summary>
            public bool UpdateFrameCount()
            {
                if (xing_header != null && xing_header.frame_count != null && frame_count >= 0)
                {
                    uint tmpI = (uint)frame_count;
                    for(int i = 0; i < 4; ++i)
                    {
                        xing_header.frame_count[i] = (byte)(tmpI >> 8 * (3 - i));
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Same as UpdateFrameCount, but for the Xing byte count field.
            /// </summary>
            public bool UpdateByteCount()
            {
                if (xing_header != null && xing_header.byte_count != null && byte_count >= 0)
                {
                    uint tmpI = (uint)byte_count;
                    for (int i = 0; i < 4; ++i)
                    {
                        xing_header.byte_count[i] = (byte)(tmpI >> 8 * (3 - i));
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Same pattern for the LAME music length field. It is skipped when music_length is
            /// still -1 because track 0 had no complete LAME block.
            /// </summary>
            public bool UpdateMusicLength()
            {
                if (lame_header != null && lame_header.music_length != null && music_length >= 0)
                {
                    uint tmpI = (uint)music_length;
                    for (int i = 0; i < 4; ++i)
                    {
                        lame_header.music_length[i] = (byte)(tmpI >> 8 * (3 - i));
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Clears bit 0x04 of the last flags byte and drops the 100-byte table, so the flags
            /// keep matching the fields ToBuffer writes. Without a Xing block nothing changes.
            /// </summary>
            public void RemoveToc()
            {
                if (xing_header != null)
                {
                    xing_header.flags[3] = (byte)((int)xing_header.flags[3] & (~(1 << 2)));
                    xing_header.toc = null;
                }
            }
        }

        /// <summary>
        /// MP3 header
        /// </summary>
        private class Mp3Header
        {
            /// <summary>
            /// fb holds the four frame header bytes. crc holds two bytes when the protection bit is
            /// clear. side holds the side information, whose length depends on version and channel
            /// mode.
            /// </summary>
            public byte[] fb { get; set; }
            public byte[] crc { get; set; }
            public byte[] side { get; set; }

            public Mp3Header()
            {
                fb = new byte[4];
                crc = null;
                side = null;
            }

            public int GetLength()
            {
                return 4 + (crc == null ? 0 : crc.Length) + (side == null ? 0 : side.Length);
            }

            /// <summary>
            /// Always writes four bytes from fb, so fb must keep its constructor size.
            /// </summary>
            public byte[] ToBuffer()
            {
                MemoryStream ms = new MemoryStream();
                ms.Write(fb, 0, 4);
                if (crc != null)
                {
                    ms.Write(crc, 0, crc.Length);
                }
                if (side != null)
                {
                    ms.Write(side, 0, side.Length);
                }

                byte[] result = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(result, 0, result.Length);
                ms.Close();
                ms.Dispose();

                return result;
            }
        }

        /// <summary>
        /// Holds the raw bytes of a Xing block. The 4-byte name and 4-byte flags are always set.
        /// Each optional field is non-null only when its flag bit was set during parsing.
        /// </summary>
        private class XingHeader
        {
            public byte[] name { get; set; }
            public byte[] flags { get; set; }
            public byte[] frame_count { get; set; }
            public byte[] byte_count { get; set; }
            public byte[] toc { get; set; }
            public byte[] quality { get; set; }

            public XingHeader()
            {
                name = new byte[4];
                flags = new byte[4];
                frame_count = null;
                byte_count = null;
                toc = null;
                quality = null;
            }

            /// <summary>
            /// The 8 counts the name and the flags.
            /// </summary>
            public int GetLength()
            {
                return 8 + (frame_count == null ? 0 : frame_count.Length) + (byte_count == null ? 0 : byte_count.Length) + (toc == null ? 0 : toc.Length) + (quality == null ? 0 : quality.Length);
            }

            public byte[] ToBuffer()
            {
                MemoryStream ms = new MemoryStream();
                ms.Write(name, 0, 4);
                ms.Write(flags, 0, 4);
                if (frame_count != null)
                {
                    ms.Write(frame_count, 0, frame_count.Length);
                }
                if (byte_count != null)
                {
                    ms.Write(byte_count, 0, byte_count.Length);
                }
                if (toc != null)
                {
                    ms.Write(toc, 0, toc.Length);
                }
                if (quality != null)
                {
                    ms.Write(quality, 0, quality.Length);
                }

                byte[] result = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(result, 0, result.Length);
                ms.Close();
                ms.Dispose();

                return result;
            }
        }

        /// <summary>
        /// Holds the raw bytes of the LAME block as fixed-size fields in file order.
        /// </summary>
        private class LAMEHeader
        {
            public byte[] name{get;set;}
            public byte[] version { get; set; }
            public byte tag_and_vbr_method { get; set; }
            public byte low_pass { get; set; }
            public byte[] peak_signal { get; set; }
            public byte[] radio_gain { get; set; }
            public byte[] audio_gain { get; set; }
            public byte flag_and_ath { get; set; }
            public byte bit_rate { get; set; }
            public byte[] encoder_delay { get; set; }
            public byte misc { get; set; }
            public byte mp3_gain { get; set; }
            public byte[] preset_info { get; set; }
            public byte[] music_length { get; set; }
            public byte[] music_crc { get; set; }
            public byte[] info_crc { get; set; }

            public LAMEHeader()
            {
                name = new byte[4];
                version = new byte[5];
                tag_and_vbr_method = 0;
                low_pass = 0;
                peak_signal = new byte[4];
                radio_gain = new byte[2];
                audio_gain = new byte[2];
                flag_and_ath = 0;
                bit_rate = 0 ;
                encoder_delay = new byte[3];
                misc = 0;
                mp3_gain = 0;
                preset_info = new byte[2];
                music_length = new byte[4];
                music_crc = new byte[2];
                info_crc = new byte[2];
            }

            public int GetLength()
            {
                // Fixed at 36 because ToBuffer always writes 4+5+1+1+4+2+2+1+1+3+1+1+2+4+2+2 = 36
                // bytes. This only holds while the arrays keep their constructor sizes.
                return 36;
            }

            public byte[] ToBuffer()
            {
                MemoryStream ms = new MemoryStream();
                ms.Write(name, 0, 4);
                ms.Write(version, 0, 5);
                ms.WriteByte(tag_and_vbr_method);
                ms.WriteByte(low_pass);
                ms.Write(peak_signal, 0, 4);
                ms.Write(radio_gain, 0, 2);
                ms.Write(audio_gain, 0, 2);
                ms.WriteByte(flag_and_ath);
                ms.WriteByte(bit_rate);
                ms.Write(encoder_delay, 0, 3);
                ms.WriteByte(misc);
                ms.WriteByte(mp3_gain);
                ms.Write(preset_info, 0, 2);
                ms.Write(music_length, 0, 4);
                ms.Write(music_crc, 0, 2);
                ms.Write(info_crc, 0, 2);

                byte[] result = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(result, 0, result.Length);
                ms.Close();
                ms.Dispose();

                return result;
            }
        }

        /// <summary>
        /// Parser to get mp3 info
        /// </summary>
        private class AudioParserMp3
        {
            /// <summary>
            /// Rows are the header's bitrate index minus 1 (indexes 1-14); columns are the
            /// bitrateType chosen in ParseData. Table values are multiplied by 1000.
            /// </summary>
            private static int[,] BitrateIndex = new int[,] 
            {
                {32, 32, 32, 32, 0},
                {64, 48, 40, 48, 16},
                {96, 56, 48, 56, 24},
                {128, 64, 56, 64, 32},
                {160, 80, 64, 80, 40},
                {192, 96, 80, 96, 48},
                {224, 112, 96, 112, 56},
                {256, 128, 112, 128, 64},
                {288, 160, 128, 144, 80},
                {320, 192, 160, 160, 96},
                {352, 224, 192, 176, 112},
                {384, 256, 224, 192, 128},
                {416, 320, 256, 224, 144},
                {448, 384, 320, 256, 160}
            };
            /// <summary>
            /// Rows are the two sample-rate bits (0-2). Columns are the version group: 0 for
            /// version 1, 1 for version 2, 2 for version 2.5.
            /// </summary>
            private static int[,] SampleRateIndex = new int[,] 
            {
                {44100, 22050, 11025},
                {48000, 24000, 12000},
                {32000, 16000, 8000}
            };

            /// <summary>
            /// Reads the frame at data[0] field by field, advancing index. Each read requires more
            /// bytes to remain than the field needs. It returns false on a bad sync word or when an
            /// announced field does not fit. It returns true once the headers end: after the side
            /// information, after a word that is not the Xing marker, or after the full LAME block.
            /// info may be partly filled when it returns false.
            /// </summary>
            public static bool ParseData(byte[] data, AudioInfoMp3 info)
            {
                uint index = 0;
                if (index + 4 >= data.Length)
                {
                    return false;
                }

                // MP3 Header: 32 bits fixed length
                info.mp3_header = new Mp3Header();
                for (uint i = 0; i < 4; ++i)
                {
                    info.mp3_header.fb[i] = data[index];
                    ++index;
                }

                // Header starts with 0xFFE or 0xFFF
                if (info.mp3_header.fb[0] != 0xFF || (info.mp3_header.fb[1] & 0xE0) != 0xE0)
                {
                    return false;
                }

                // The version and layer bits are cast straight into the enums. A reserved value
                // makes both column switches below fall back to column 0.
                info.audio_version = (AudioInfoMp3.AudioVersion)((info.mp3_header.fb[1] & 0x18) >> 3);
                info.audio_layer = (AudioInfoMp3.AudioLayer)((info.mp3_header.fb[1] & 0x06) >> 1);

                // The bitrate index is the top four bits of the third byte. 0 gives 0, 15 gives
                // -1, and any other value is looked up in the table.
                uint bitrateIndex = (uint)info.mp3_header.fb[2] >> 4;
                if (bitrateIndex == 0)
                {
                    info.bit_rate = 0;
                }
                else if (bitrateIndex == 0xF)
                {
                    info.bit_rate = -1;
                }
                else
                {
                    int bitrateType = 0;
                    switch (info.audio_version)
                    {
                        case AudioInfoMp3.AudioVersion.MPEG_Version_1:
                            switch (info.audio_layer)
                            {
                                case AudioInfoMp3.AudioLayer.MPEG_Layer_I:
                                    bitrateType = 0;
                                    break;
                                case AudioInfoMp3.AudioLayer.MPEG_Layer_II:
                                    bitrateType = 1;
                                    break;
                                case AudioInfoMp3.AudioLayer.MPEG_Layer_III:
                                    bitrateType = 2;
                                    break;
                            }
                            break;
                        case AudioInfoMp3.AudioVersion.MPEG_Version_2:
                        case AudioInfoMp3.AudioVersion.MPEG_Version_2_5:
                            switch (info.audio_layer)
                            {
                                case AudioInfoMp3.AudioLayer.MPEG_Layer_I:
                                    bitrateType = 3;
                                    break;
                                case AudioInfoMp3.AudioLayer.MPEG_Layer_II:
                                case AudioInfoMp3.AudioLayer.MPEG_Layer_III:
                                    bitrateType = 4;
                                    break;
                            }
                            break;
                    }

                    // Example: MPEG_Version_1, MPEG_Layer_III and index 9 read row 8, column 2,
                    // which holds 128, so bit_rate becomes 128000.
                    info.bit_rate = BitrateIndex[bitrateIndex - 1, bitrateType] * 1000;
                }

                // The sample-rate index is bits 2-3 of the third byte. The value 3 gives -1.
                uint sampleRateIndex = (((uint)info.mp3_header.fb[2] & 0x0C) >> 2);
                if (sampleRateIndex == 0x3)
                {
                    info.sample_rate = -1;
                }
                else
                {
                    int sampleRateType = 0;
                    switch (info.audio_version)
                    {
                        case AudioInfoMp3.AudioVersion.MPEG_Version_1:
                            sampleRateType = 0;
                            break;
                        case AudioInfoMp3.AudioVersion.MPEG_Version_2:
                            sampleRateType = 1;
                            break;
                        case AudioInfoMp3.AudioVersion.MPEG_Version_2_5:
                            sampleRateType = 2;
                            break;
                    }

                    // Example: index 0 with MPEG_Version_1 gives 44100.
                    info.sample_rate = SampleRateIndex[sampleRateIndex, sampleRateType];
                }

                // Padding is bit 1 of the third byte.
                info.padding = (((info.mp3_header.fb[2] & 0x02) >> 1) == 0 ? false : true);

                info.channel_mode = (AudioInfoMp3.ChannelMode)(info.mp3_header.fb[3] >> 6);
                info.emphasis = (AudioInfoMp3.Emphasis)(info.mp3_header.fb[3] & 0x03);

                // CRC: 16 bits
                if ((info.mp3_header.fb[1] & 0x01) == 0)
                {
                    // A clear protection bit means two CRC bytes follow the four header bytes.
                    if (index + 2 >= data.Length)
                    {
                        return false;
                    }

                    info.mp3_header.crc = new byte[2];
                    info.mp3_header.crc[0] = data[index++];
                    info.mp3_header.crc[1] = data[index++];
                }

                // Side information: 
                uint SideInformationLength = 0;
                // The side information length in bytes is 17 or 32 for version 1 (mono or any
                // other mode), and 9 or 17 for every other version, including the reserved one.
                if (info.channel_mode == AudioInfoMp3.ChannelMode.Channel_Mono)
                {
                    if (info.audio_version == AudioInfoMp3.AudioVersion.MPEG_Version_1)
                    {
                        SideInformationLength = 17;
                    }
                    else
                    {
                        SideInformationLength = 9;
                    }
                }
                else
                {
                    if (info.audio_version == AudioInfoMp3.AudioVersion.MPEG_Version_1)
                    {
                        SideInformationLength = 32;
                    }
                    else
                    {
                        SideInformationLength = 17;
                    }
                }

                if (index + SideInformationLength >= data.Length)
                {
                    return false;
                }
                info.mp3_header.side = new byte[SideInformationLength];
                for (uint i = 0; i < SideInformationLength; ++i)
                {
                    info.mp3_header.side[i] = data[index];
                    ++index;
                }

                // Ending here still counts as success; only the frame header block is set.
                if (index + 4 >= data.Length)
                {
                    // Finish parsing Mp3 Header
                    return true;
                }

                // Xing Header:
                byte[] buff = new byte[4];
                for (uint i = 0; i < 4; ++i)
                {
                    buff[i] = data[index];
                    ++index;
                }
                // Any other four bytes mean the frame has no Xing block. These bytes are not
                // counted by GetLength, so Merge keeps them as audio.
                if (buff[0] != 0x58 || buff[1] != 0x69 || buff[2] != 0x6E || buff[3] != 0x67)
                {
                    // "Xing"
                    return true;
                }

                info.xing_header = new XingHeader();
                for (uint i = 0; i < 4; ++i)
                {
                    info.xing_header.name[i] = buff[i];
                }

                if (index + 4 >= data.Length)
                {
                    return false;
                }
                for (uint i = 0; i < 4; ++i)
                {
                    info.xing_header.flags[i] = data[index];
                    ++index;
                }

                // Each bit of the last flags byte announces one optional field, in fixed order:
                // 0x01 frame count, 0x02 byte count, 0x04 the 100-byte table, 0x08 quality.
                if (((info.xing_header.flags[3]) & 0x01) == 0x01)
                {
                    // Frame_Count: 32 bits
                    if (index + 4 >= data.Length)
                    {
                        return false;
                    }
                    info.xing_header.frame_count = new byte[4];
                    info.frame_count = 0;
                    for(int i = 0; i < 4; ++i)
                    {
                        info.xing_header.frame_count[i] = data[index];
                        // The value is big-endian. Example: bytes 00 00 01 2C give 300.
                        info.frame_count |= (info.xing_header.frame_count[i] << 8 * (3 - i));
                        ++index;
                    }
                }
                if (((info.xing_header.flags[3]) & 0x02) == 0x02)
                {
                    // Byte_Count: 32 bits
                    if (index + 4 >= data.Length)
                    {
                        return false;
                    }
                    info.xing_header.byte_count = new byte[4];
                    info.byte_count = 0;
                    for (int i = 0; i < 4; ++i)
                    {
                        info.xing_header.byte_count[i] = data[index];
                        info.byte_count |= (info.xing_header.byte_count[i] << 8 * (3 - i));
                        ++index;
                    }
                }
                if (((info.xing_header.flags[3]) & 0x04) == 0x04)
                {
                    // TOC: 100 items, 8 bits each
                    if (index + 100 >= data.Length)
                    {
                        return false;
                    }
                    info.xing_header.toc = new byte[100];
                    for (uint i = 0; i < 100; ++i)
                    {
                        info.xing_header.toc[i] = data[index];
                        ++index;
                    }
                }
                if (((info.xing_header.flags[3]) & 0x08) == 0x08)
                {
                    // Quality indicator: 32 bits
                    if (index + 4 >= data.Length)
                    {
                        return false;
                    }
                    info.xing_header.quality = new byte[4];
                    info.quality = 0;
                    for (int i = 0; i < 4; ++i)
                    {
                        info.xing_header.quality[i] = data[index];
                        info.quality |= (info.xing_header.quality[i] << 8 * (3 - i));
                        ++index;
                    }
                }

                // A Xing block with nothing after it still succeeds, with no LAME block.
                if (index + 4 >= data.Length)
                {
                    // No Mp3 Stuffing Header found
                    return true;
                }

                // LAME Header: Mp3 Stuffing Header
                for (uint i = 0; i < 4; ++i)
                {
                    buff[i] = data[index];
                    ++index;
                }
                // Without the LAME marker, the Xing block is kept and parsing stops with success.
                // The four bytes read here are then left to Merge as audio.
                if (buff[0] != 0x4C || buff[1] != 0x41 || buff[2] != 0x4D || buff[3] != 0x45)
                {
                    // "LAME"
                    return true;
                }
                info.lame_header = new LAMEHeader();
                for (uint i = 0; i < 4; ++i)
                {
                    info.lame_header.name[i] = buff[i];
                }

                // Encoder version: 5 bytes
                if (index + 5 >= data.Length)
                {
                    return false;
                }
                for (uint i = 0; i < 5; ++i)
                {
                    info.lame_header.version[i] = data[index];
                    ++index;
                }

                // Tag & VBR method: 1 byte
                if (index + 1 >= data.Length)
                {
                    return false;
                }
                info.lame_header.tag_and_vbr_method = data[index++];
                // The low four bits give bitrate_mode; the high four bits stay only in the raw
                // byte.
                info.bitrate_mode = (AudioInfoMp3.BitrateMode)(info.lame_header.tag_and_vbr_method & 0x0F);

                // Low pass: 1 byte
                if (index + 1 >= data.Length)
                {
                    return false;
                }
                info.lame_header.low_pass = data[index++];

                // Peak signal: 4 bytes
                if (index + 4 >= data.Length)
                {
                    return false;
                }
                for (uint i = 0; i < 4; ++i)
                {
                    info.lame_header.peak_signal[i] = data[index];
                    ++index;
                }

                // Radio gain: 2 bytes
                if (index + 2 >= data.Length)
                {
                    return false;
                }
                for (uint i = 0; i < 2; ++i)
                {
                    info.lame_header.radio_gain[i] = data[index];
                    ++index;
                }

                // Audio gain: 2 bytes
                if (index + 2 >= data.Length)
                {
                    return false;
                }
                for (uint i = 0; i < 2; ++i)
                {
                    info.lame_header.audio_gain[i] = data[index];
                    ++index;
                }

                // Flag & ATH: 1 byte
                if (index + 1 >= data.Length)
                {
                    return false;
                }
                info.lame_header.flag_and_ath = data[index++];

                // Bit rate: 1 byte
                if (index + 1 >= data.Length)
                {
                    return false;
                }
                info.lame_header.bit_rate = data[index++];
                // lame_bit_rate is this byte multiplied by 1000.
                info.lame_bit_rate = info.lame_header.bit_rate * 1000;

                // Encoder delay: 3 bytes
                if (index + 3 >= data.Length)
                {
                    return false;
                }
                for (uint i = 0; i < 3; ++i)
                {
                    info.lame_header.encoder_delay[i] = data[index];
                    ++index;
                }

                // Misc: 1 byte
                if (index + 1 >= data.Length)
                {
                    return false;
                }
                info.lame_header.misc = data[index++];

                // Mp3 gain: 1 byte
                if (index + 1 >= data.Length)
                {
                    return false;
                }
                info.lame_header.mp3_gain = data[index++];

                // Preset & surround info: 2 bytes
                if (index + 2 >= data.Length)
                {
                    return false;
                }
                for (uint i = 0; i < 2; ++i)
                {
                    info.lame_header.preset_info[i] = data[index];
                    ++index;
                }

                // Music length: 4 bytes
                if (index + 4 >= data.Length)
                {
                    return false;
                }
                info.music_length = 0;
                for (int i = 0; i < 4; ++i)
                {
                    info.lame_header.music_length[i] = data[index];
                    // The value is big-endian, like the Xing counts.
                    info.music_length |= (info.lame_header.music_length[i] << 8 * (3 - i));
                    ++index;
                }

                // Music CRC: 2 bytes
                if (index + 2 >= data.Length)
                {
                    return false;
                }
                for (uint i = 0; i < 2; ++i)
                {
                    info.lame_header.music_crc[i] = data[index];
                    ++index;
                }

                // Info tag CRC: 2 bytes
                if (index + 2 >= data.Length)
                {
                    return false;
                }
                for (uint i = 0; i < 2; ++i)
                {
                    info.lame_header.info_crc[i] = data[index];
                    ++index;
                }

                // Success here means the LAME block is complete: index is now 36 bytes past the
                // start of the LAME name, matching LAMEHeader.GetLength.
                return true;
            }
        }
    };
}

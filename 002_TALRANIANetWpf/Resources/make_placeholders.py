# Writes the blank placeholder resources that stand in for files not in the repository:
# match.wav (0.1 s of silence, 8 kHz mono 16-bit PCM) and Hei5.exe.WebView2.zip.gz and
# runtimes.zip.gz (each the gzip of an empty zip archive). Run from this folder.
import gzip
import io
import struct
import zipfile

rate, channels, bits, samples = 8000, 1, 16, 800
data = bytes(samples * channels * bits // 8)
fmt = struct.pack('<HHIIHH', 1, channels, rate, rate * channels * bits // 8, channels * bits // 8, bits)
wav = b'RIFF' + struct.pack('<I', 4 + 8 + len(fmt) + 8 + len(data)) + b'WAVE'
wav += b'fmt ' + struct.pack('<I', len(fmt)) + fmt + b'data' + struct.pack('<I', len(data)) + data
with open('match.wav', 'wb') as f:
    f.write(wav)

empty_zip = io.BytesIO()
zipfile.ZipFile(empty_zip, 'w').close()
for name in ('Hei5.exe.WebView2.zip.gz', 'runtimes.zip.gz'):
    # mtime=0 keeps the output the same on every run.
    with open(name, 'wb') as f, gzip.GzipFile(filename='', mode='wb', fileobj=f, mtime=0) as gz:
        gz.write(empty_zip.getvalue())

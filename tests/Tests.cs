/*
 * Runs two checks on FRHuffman: one exact compressed output for a three-byte input, and round
 * trips of empty, one-byte, all-256-value and patterned inputs; the exit code is the failure
 * count.
 */
#:project ../src
using FRCodec;

byte[][] aSources = [[], [7], [.. Enumerable.Range(0, 256).Select(n => (byte)n)], [.. Enumerable.Range(0, 5000).Select(n => (byte)(n % 7 * n % 31))]];
int nFailed = new FRHuffman().Compress([1, 1, 2]).SequenceEqual<byte>([3, 0, 0, 0, 2, 0, 0, 0, 1, 1, 0, 0, 0, 2, 3]) ? 0 : 1;
nFailed += aSources.All(aby => new FRHuffman().Decompress(new FRHuffman().Compress(aby)).SequenceEqual(aby)) ? 0 : 1;
Console.WriteLine($"{2 - nFailed} passed, {nFailed} failed");
return nFailed;

/*
 * Huffman-codes a byte array and decodes it back. Compress counts each byte value and writes the
 * input length and a five-byte record per used value. BuildTree then links parents into slots 256
 * onward and, through PopNode and SetNodeCode, stores each node's code before Compress packs the
 * codes. Decompress reads the records, rebuilds the same tree and walks it. Bits fill each byte
 * from its lowest bit up.
 */
using System;
using System.Runtime.InteropServices;


namespace FRCodec
{
    public class FRHuffman
    {
        // Take the node at the given index, record which branch it is on
        // and mark it as a leaf
        unsafe CHuffmanNode* PopNode (CHuffmanNode** pNodes, int nIndex, bool bRight)
        {
            CHuffmanNode* pNode = pNodes [nIndex];
            
            // The right flag becomes this branch's code bit; the leaf mark only means the node has
            // been given a parent.
            pNode->m_bRight = bRight ? 1 : 0;
            pNode->m_bLeaf = 1;

            return pNode;
        }
        // Set the node's occurrence codes based on the node in question
        unsafe void SetNodeCode(CHuffmanNode* pNode)
        {
            CHuffmanNode* pParent = pNode;

            // Stops at the root, the one node PopNode has not marked; bit 0 is the root's branch.
            while(pParent != null && pParent->m_bLeaf != 0)
            {
                pNode->m_nOccCode <<= 1;
                pNode->m_nOccCode |= pParent->m_bRight;

                pNode->m_nNodeLength ++;

                pParent = pParent->m_pParent;
            }
        }
        // Build the tree on nodes sorted largest first; return its root
        unsafe CHuffmanNode* BuildTree(CHuffmanNode* pNodes)
        {
            CHuffmanNode** pQueue = stackalloc CHuffmanNode*[256];
            int nCount = 0;
            // After the largest-first sort, used nodes come first, so the first zero count ends
            // the queue.
            for (; pNodes[nCount].m_nFrequency != 0; nCount++)
                pQueue[nCount] = pNodes + nCount;
            // The two popped from the queue's end are the smallest: with counts 5, 3 and 2, the 2
            // goes left and the 3 right under a parent of 5.
            for (CHuffmanNode* pParent = pNodes + 256; nCount > 1; pParent++)
            {
                (pParent->m_pLeft = PopNode(pQueue, --nCount, false))->m_pParent = pParent;
                (pParent->m_pRight = PopNode(pQueue, --nCount, true))->m_pParent = pParent;
                pParent->m_nFrequency = pParent->m_pLeft->m_nFrequency + pParent->m_pRight->m_nFrequency;
                pQueue[nCount++] = pParent;
                new Span<nint>(pQueue, nCount).Sort((elem1, elem2) => Comparers.CompareIntDescending((void*)elem1, (void*)elem2));
            }
            for (int nIndex = 0; nIndex < 256; nIndex++)
                SetNodeCode(pNodes + nIndex);
            return pQueue[0];
        }
        // Code src: its length, the used bytes' records, then the bits
        public unsafe byte[] Compress(byte[] src)
        {
            CHuffmanNode* pNodes = stackalloc CHuffmanNode[511];
            for (int nIndex = 0; nIndex < 256; nIndex++)
                pNodes[nIndex].m_byAscii = (byte)nIndex;
            foreach (byte by in src)
                pNodes[by].m_nFrequency++;
            Span<CHuffmanNode> nodes = new(pNodes, 256);
            nodes.Sort((elem1, elem2) => Comparers.CompareIntDescending(&elem1, &elem2));
            // Room for the length, up to 256 records and four bytes per input byte.
            byte[] abyDest = new byte[1284 + 4 * src.Length];
            BitConverter.TryWriteBytes(abyDest, src.Length);
            int nBit = 32;
            for (CHuffmanNode* pNode = pNodes; pNode->m_nFrequency != 0; pNode++, nBit += 40)
                Marshal.Copy((nint)pNode, abyDest, nBit / 8, 5);
            BuildTree(pNodes);
            // Back in byte order, pNodes[by] finds each byte's code, which moved with its node.
            nodes.Sort((elem1, elem2) => Comparers.CompareByteAscending(&elem1, &elem2));
            foreach (byte by in src)
            {
                // Bits go out from bit 0 upward, so the decoder meets them in root-to-leaf order.
                for (int nIndex = 0; nIndex < pNodes[by].m_nNodeLength; nIndex++, nBit++)
                    abyDest[nBit / 8] |= (byte)((pNodes[by].m_nOccCode >> nIndex & 1) << nBit % 8);
            }
            // Trims to the bytes holding bits: ending at bit 45 keeps 6 bytes.
            return abyDest[..((nBit + 7) / 8)];
        }
        // Give back the bytes that Compress coded
        public unsafe byte[] Decompress(byte[] src)
        {
            CHuffmanNode* pNodes = stackalloc CHuffmanNode[511];
            byte[] abyDest = new byte[BitConverter.ToInt32(src)];
            int nBit = 32;
            // The record count is not stored; reading stops once the counts add up to the stored
            // length.
            for (int nIndex = 0, nTotal = 0; nTotal < abyDest.Length; nTotal += pNodes[nIndex++].m_nFrequency, nBit += 40)
                Marshal.Copy(src, nBit / 8, (nint)(pNodes + nIndex), 5);
            CHuffmanNode* pRoot = BuildTree(pNodes), pNode = pRoot;
            for (int nIndex = 0; nIndex < abyDest.Length; pNode = pRoot)
            {
                for (; pNode->m_pLeft != null; nBit++)
                    pNode = (&pNode->m_pLeft)[src[nBit / 8] >> nBit % 8 & 1];
                abyDest[nIndex++] = pNode->m_byAscii;
            }
            return abyDest;
        }
    }
}

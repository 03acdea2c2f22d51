using System.Runtime.InteropServices;


namespace FRCodec
{
    public class FRHuffman
    {
        // Take the node at the given index, record which branch it is on
        // and mark it as a leaf
        unsafe CHuffmanNode* PopNode (CHuffmanNode** pNodes, int nIndex, [MarshalAs(UnmanagedType.U1)] bool bRight)
        {
            CHuffmanNode* pNode = pNodes [nIndex];
            
            // Kept as 0 or 1 because SetNodeCode ORs it into the code.
            pNode->m_bRight = bRight ? 1 : 0;
            pNode->m_bLeaf = 1;

            return pNode;
        }
        // Set the node's occurrence codes based on the node in question
        unsafe void SetNodeCode(CHuffmanNode* pNode)
        {
            CHuffmanNode* pParent = pNode->m_pParent;

            // Stops at the first parent PopNode has not marked. Parents right then left give code
            // binary 10, length 2.
            while(pParent != null && pParent->m_bLeaf != 0)
            {
                pNode->m_nOccCode <<= 1;
                pNode->m_nOccCode |= pParent->m_bRight;

                pNode->m_nNodeLength ++;

                pParent = pParent->m_pParent;
            }
        }
    }
}

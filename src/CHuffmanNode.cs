namespace FRCodec
{
    // A tree node; its first five bytes are a record
    internal unsafe struct CHuffmanNode
    {
        public int m_nFrequency;
        public byte m_byAscii;
        public int m_bRight, m_bLeaf, m_nOccCode, m_nNodeLength;
        public CHuffmanNode* m_pParent, m_pLeft, m_pRight;
    }
}

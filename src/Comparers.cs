namespace FRCodec
{
    internal static class Comparers
    {
        // Orders records by the integer at their start, largest first
        public static unsafe int CompareIntDescending(void* elem1, void* elem2)
        {
            int first = *(int*)elem1;
            int second = *(int*)elem2;

            if (first == second)
            {
                return 0;
            }

            int result = 1;
            // Equal values already returned, so -1 means first is larger.
            if (first >= second)
            {
                result = -result;
            }
            return result;
        }

        // Orders records by the byte at offset 4, smallest first
        public static unsafe int CompareByteAscending(void* elem1, void* elem2)
        {
            int result = ((byte*)elem1)[4] == ((byte*)elem2)[4] ? 0 : 1;
            // Equal bytes give 0. Records need at least five bytes.
            if (((byte*)elem1)[4] <= ((byte*)elem2)[4])
            {
                result = -result;
            }
            return result;
        }
    }
}

namespace ValteLio
{
    /// <summary>
    /// The disk and memory figures Storage_DraneLio reads on its worker and shows when it
    /// completes.
    /// </summary>
    public class AvailableSize
    {
        public ulong disk_totalDiskSum = 0;
        public ulong disk_usedDiskSum = 0;
        public ulong disk_totalDiskGB = 0;
        public ulong disk_usedDiskGB = 0;

        public double mem_totalMemoryGB = 0;
        public double mem_usedMemoryGB = 0;
        public ulong mem_ullTotalPhys = 0;
        public ulong mem_usedMemory = 0;
    }
}

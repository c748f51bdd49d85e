/// <summary>
/// Copies a compound document's storage tree into memory and writes it back out. The
/// StorageDirectory constructor walks a CompoundStorage's items, recursing into sub-storages and
/// reading each stream into a byte array, and wraps each item in a StorageEntry. WriteTo then
/// recreates the same tree in another CompoundStorage, in the order the items were read. An entry's
/// data is a byte array for a stream or a nested StorageDirectory for a storage.
/// </summary>
internal class StorageEntry {
    private object data;
    private string name;
    private StorageItem.ItemKind kind;
    /// <summary>
    /// The data must match the kind, because WriteTo casts it by kind.
    /// </summary>
    internal StorageEntry(string A_0, StorageItem.ItemKind A_1, object A_2) {
        this.name = A_0;
        this.kind = A_1;
        data = A_2;
    }
    /// <summary>
    /// The bytes of a stream entry; null for a storage.
    /// </summary>
    internal byte[] GetData() {
        return data as byte[];
    }
    internal class StorageDirectory {
        private System.Collections.Generic.List<StorageEntry> entries;
        internal StorageDirectory(CompoundStorage A_0) {
            entries = new System.Collections.Generic.List<StorageEntry>();
            foreach (StorageItem item in A_0.GetItems()) {
                string itemName = item.GetName();
                StorageItem.ItemKind itemKind = item.GetKind();
                object value;
                switch (itemKind) {
                case StorageItem.ItemKind.Storage:
                    // Sub-storages are copied whole at once, so the snapshot holds the entire
                    // subtree.
                    value = new StorageEntry.StorageDirectory(A_0.OpenStorage(itemName));
                    break;
                case StorageItem.ItemKind.Stream:
                    CompoundStream stream = A_0.OpenStream(itemName, 512);
                    // The stream length is cast to int to size one buffer for the whole stream.
                    int length = (int)stream.Length;
                    byte[] buffer = new byte[length];
                    stream.Read(buffer, 0, length);
                    value = buffer;
                    break;
                default:
                    // Any other item kind stops the whole snapshot.
                    throw new System.Exception("Unknown compound document storage type.");
                }
                entries.Add(new StorageEntry(itemName, itemKind, value));
            }
        }
        internal void WriteTo(CompoundStorage A_0) {
            for (int index = 0; index < entries.Count; index++) {
                StorageEntry entry = entries[index];
                StorageItem.ItemKind entryKind = entry.kind;
                // Kinds other than Storage and Stream are skipped, but the constructor never
                // stores them.
                if (entryKind != StorageItem.ItemKind.Storage) {
                    if (entryKind == StorageItem.ItemKind.Stream) {
                        CompoundStream stream = A_0.CreateStream(entry.name, 512);
                        byte[] buffer = (byte[])entry.data;
                        stream.Write(buffer, 0, buffer.Length);
                        stream.Close();
                    }
                } else {
                    CompoundStorage child = A_0.CreateStorage(entry.name);
                    ((StorageEntry.StorageDirectory)entry.data).WriteTo(child);
                    // The child storage is closed only after its whole subtree has been written
                    // into it.
                    child.Close();
                }
            }
        }
    }
}

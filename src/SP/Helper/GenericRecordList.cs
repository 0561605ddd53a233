/*
 * Pairs a list of records with a separate total count; the list starts out empty.
 */
using System.Collections.Generic;

namespace Providers.SP.Helper
{
    public class GenericRecordList<T>
    {
        public List<T> RecordList { get; set; }
        public int TotalRecords { get; set; }
        public GenericRecordList()
        {
            RecordList = new List<T>();
        }
    }
}

/*
 * Holds one data point, an integer offset and two decimal values, each exposed as a property that
 * raises a change notification only when its value differs.
 */
namespace ValriVia
{
    public class DataModel : NotificationObject
    {
        private int offset;
        private decimal data1;
        private decimal data2;

        public int Offset 
        { 
            get
            {
                return offset;
            }
            set
            {
                if (offset != value)
                {
                    offset = value;
                    RaisePropertyChanged("Offset");
                }
            }
        }

        public decimal Data1
        {
            get
            {
                return data1;
            }
            set
            {
                if (data1 != value)
                {
                    data1 = value;
                    RaisePropertyChanged("Data1");
                }
            }
        }

        public decimal Data2 
        { 
            get
            {
                return data2;
            }
            set
            {
                if (data2 != value)
                {
                    data2 = value;
                    RaisePropertyChanged("Data2");
                }
            }
        }

        public DataModel(int offset,decimal data1,decimal data2)
        {
            // The constructor writes the backing fields directly, so creating a DataModel raises
            // no notifications; only later property assignments do.
            this.offset = offset;
            this.data1 = data1;
            this.data2 = data2;
        }
    }
}

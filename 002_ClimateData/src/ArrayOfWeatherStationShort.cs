/*
 * Keeps short station records in an ArrayList behind a non-generic ICollection, so that
 * XmlSerializer can write and read them under the ArrayOfWeatherStationShort root through the Add
 * method and the int indexer.
 */
using System;
using System.Collections;

namespace ClimateData
{    
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "ArrayOfWeatherStationShort")]
    public class ArrayOfWeatherStationShort : ICollection
    {
        public ArrayList stations;
        public ArrayOfWeatherStationShort()
        {
            stations = new ArrayList();
        }
        /// <summary>
        /// Adds nothing if the public stations field has been set to null.
        /// </summary>
        public void Add(WeatherStationShort stn) 
        {
            if (stations != null)
            {
                stations.Add(stn);
            }
        }
        public int Count
        {
            get
            {
                return stations.Count;
            }
        }

        public void CopyTo(Array aArray, int nIndex)
        {
            stations.CopyTo(aArray, nIndex);
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public IEnumerator GetEnumerator()
        {
            return stations.GetEnumerator();
        }

        public WeatherStationShort this[int nIndex]
        {
            get
            {
                if (nIndex < stations.Count)
                {
                    return (WeatherStationShort)stations[nIndex];
                }
                // An index at or past Count returns the last station, so index 7 on a three-item
                // list yields the item at index 2.
                return (WeatherStationShort)stations[stations.Count - 1];
            }
        }
    }
}

/*
 * Holds hourly weather readings in an ArrayList and exposes them as a non-generic ICollection,
 * with a station id and an hour offset kept alongside. The XmlRoot attribute, the Add method and
 * the int indexer give XmlSerializer the shape it needs to read and write the list as a
 * collection.
 */
using System;
using System.Collections;

namespace ClimateData
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "ArrayOfWeatherDataHour")]
    public class ArrayOfWeatherDataHour : ICollection
    {
        private string stationId = "0";
        private int hourOffset;

        /// <summary>
        /// Public and reassignable, which is why Add checks it for null before adding.
        /// </summary>
        public ArrayList weatherData;
        public ArrayOfWeatherDataHour()
        {
            weatherData = new ArrayList();
        }
        public string StationId
        {
            get
            {
                return stationId;
            }
            set
            {
                stationId = value;
            }
        }
        public int HourOffset
        {
            get
            {
                return hourOffset;
            }
            set
            {
                hourOffset = value;
            }
        }
        public void Add(WeatherDataHour hourData)
        {
            if (weatherData != null)
            {
                weatherData.Add(hourData);
            }
        }
        public int Count
        {
            get
            {
                return weatherData.Count;
            }
        }

        public void CopyTo(Array aArray, int nIndex)
        {
           weatherData.CopyTo(aArray, nIndex);
        }

        public object SyncRoot
        {
            // Locking goes through the wrapper object itself, not the inner list.
            get { return this; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public IEnumerator GetEnumerator()
        {
            return weatherData.GetEnumerator();
        }

        public WeatherDataHour this[int nIndex]
        {
            get
            {
                    // An index at or past Count returns null, while a negative index passes
                    // through to the ArrayList, which throws.
                    if (nIndex < weatherData.Count)
                    {
                        return (WeatherDataHour)weatherData[nIndex];
                    }
                    return null;
            }
        }
    }
}

/*
 * Defines the weather result types and an async entry point that runs the blocking WeatherHelper
 * request inside a task.
 */
using System.Device.Location;
using System.Threading.Tasks;

namespace Alrovia.Service.Misc
{
    public class WeatherData
    {
        public int WeatherCondition { get; set; }

        public float Temperature { get; set; }
    }

    public class WeatherResult : AsyncOperationResult
    {
        public WeatherData Weather { get; set; }

        public WeatherResult()
        {
            // Weather stays null unless a response includes current weather information.
            this.Weather = null;
        }
    }

    public class WeatherServices
    {
        public Task<WeatherResult> GetWeatherAsync(GeoCoordinate location)
        {
            // The task is created cold and started explicitly. Each call builds its own helper, so
            // no Result is shared between calls.
            var asyncTask = new Task<WeatherResult>(() =>
            {
                var weatherHelper = new WeatherHelper();
                return weatherHelper.GetWeather(location);
            });

            asyncTask.Start();
            return asyncTask;
        }
    }
}

namespace Alrovia.Service.Misc
{
    public enum WeatherCode
    {
        RainShowers = 1,
        RainHeavy = 2, 
        LightThunderStorm = 3,
        RainStorm = 4,
        RainChance = 5, 
        WindClowdyStrong = 6,
        WindClowdyStrongRain = 7,
        MixPrecipLight = 8, 
        MixPrecip = 9, 
        Snow = 10,
        SnowHeavy = 11,
        SandSmoke = 12,
        Sunny = 13,
        SunnySmallCloud = 14,
        PartlyCloudy = 15,
        PartlySunny = 16,
        Cloudy = 17,
        Haze = 18,
        Fog = 19
    };
}

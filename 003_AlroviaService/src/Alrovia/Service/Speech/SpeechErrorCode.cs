namespace Alrovia.Service.Speech
{
    /// <summary>
    /// This enumeration represents various types of error codes that can be raised by the SpeechService.
    /// </summary>
    public enum SpeechErrorCode
    {
        /// <summary>
        /// These values must match the numeric error codes the speech recognition service reports,
        /// because SpeechHelper.onDsrError casts the service code straight to this enum.
        /// </summary>
        NoRecordingDevice               = 1,
        TemporarilyUnavailable          = 2,
        NetworkError                    = 3,
        ServerError                     = 4,            
        DidNotRecognize                 = 5,

        HomeAddressNotSet = 6,
        WorkAddressNotSet = 7,
        NoTripToResume    = 8,
        NoSpeechDetected  = 9,
        TooMuchNoise      = 10,
        /// <summary>
        /// Being 0, this is also the value of default(SpeechErrorCode).
        /// </summary>
        UnknownError      = 0,

        // names the speech pages use for the codes above
        Unavailable        = TemporarilyUnavailable,
        /// <summary>
        /// Aliases share a number with the code they name, so they compare equal to it, and
        /// ToString may return any of the names for that number.
        /// </summary>
        ServerReportsError = ServerError,
        NotResolvedResult  = ServerError,
        CantUnderstand     = DidNotRecognize,
        NotClear           = DidNotRecognize,
        HomeNotSet         = HomeAddressNotSet,
        NotSetHome         = HomeAddressNotSet,
        WorkNotSet         = WorkAddressNotSet,
        NotSetWork         = WorkAddressNotSet,
        NoSpeech           = NoSpeechDetected,
    }
}

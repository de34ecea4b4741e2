/*
 * Defines fixed string names, each identical to its own constant identifier, for use as keys.
 * Several of them match properties that NotifierScheduler sets on OfferRegistryOperations.
 */
using System;

namespace notifierlib
{
    public class NotifierTags
    {
        public const String EventSource = "EventSource";
        public const String MaxNoOfImpressions = "MaxNoOfImpressions";
        public const String MaxNoOfImpressionsInDay = "MaxNoOfImpressionsInDay";
        public const String TotalImpressionsShown = "TotalImpressionsShown";
        public const String TotalImpressionsShownInDay = "TotalImpressionsShownInDay";
        /// <summary>
        /// Matches the NextRunTime list that NotifierScheduler rebuilds and saves for each offer.
        /// </summary>
        public const String NextRunTime = "NextRunTime";
        public const String LastRunTime = "LastRunTime";
        public const String LastOfferNameShown = "LastOfferNameShown";
        public const String GroupID = "GroupID";
        public const String OfferNamesInGroup = "OfferNamesInGroup";
        public const String NextRunOfferNames = "NextRunOfferNames";
        public const String StepID = "StepID";
        public const String LastOfferShownID = "LastOfferShownID";


    }
}

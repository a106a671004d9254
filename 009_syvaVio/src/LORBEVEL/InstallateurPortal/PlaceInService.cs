/*
 * Carries data only, with no methods, extending GridRegistrationBase with nullable numbers, flags,
 * text fields, six per-line generation entries and a date; any property left unset reads as null.
 */
using System;

namespace syvaVio.LORBEVEL.InstallateurPortal
{
    class PlaceInService :GridRegistrationBase
    {
        /// <summary>
        /// Nullable doubles keep "not provided" (null) apart from a real zero reading.
        /// </summary>
        public double? EffectiveActivePowerMax { get; set; }
        public double? EffectiveApparentPowerMax { get; set; }
        public double? EffectiveModulePowerWatt { get; set; }
        /// <summary>
        /// Each bool? has three states, so null is not the same as false.
        /// </summary>
        public bool? EffectiveAndRequestedValuesMatch { get; set; }

        public bool? InvoiceMeteringCheckDone { get; set; }
        public bool? VdeCertificateExists { get; set; }
        public bool? PowerDirectionSensorCheckDone { get; set; }
        public bool? VdeArN4100_55_CertificateExists { get; set; }
        public bool? PowerProtectionCertificateExists { get; set; }
        public bool? FactorCosphiCheck { get; set; }
        public string NaProtection { get; set; }
        public double? OvervoltageProtectionType { get; set; }

        public bool? OvervoltageReleaseTestDone { get; set; }
        public bool? TriggerCircuitTestDone { get; set; }
        public bool? PaveTestDone { get; set; }
        public double? EffectivePave { get; set; }

        public bool? EegConfirmation { get; set; }
        public bool? FlawlessFunctionGuarantee { get; set; }
        public string SymmetryConditions { get; set; }

        /// <summary>
        /// Typed as object, these accept any value, so readers must check the runtime type before
        /// casting.
        /// </summary>
        public object AddedGenerationL1 { get; set; }
        public object ExistingGenerationL1 { get; set; }
        public object AddedGenerationL2 { get; set; }
        public object ExistingGenerationL2 { get; set; }
        public object AddedGenerationL3 { get; set; }
        public object ExistingGenerationL3 { get; set; }

        /// <summary>
        /// The DateTime type comes from the System import; null means no date was set.
        /// </summary>
        public DateTime? PlaceInServiceDatum { get; set; }

        public bool? VdeConditions { get; set; }
        public bool? PmonitoringExists { get; set; }

    }
}

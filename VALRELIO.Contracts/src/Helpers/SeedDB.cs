using System.Linq;
using VALRELIO.Contracts.Model;

namespace VALRELIO.Contracts.Helpers
{
    /// <summary>
    /// Fills a new database with what the tests need: the 18 languages with English as the
    /// default, the TBI diagnosis with its sub-diagnoses and the 20 questions. The words are
    /// placeholders ("P3" is the prompt of question 3); the real test words come with a language's
    /// images. Nothing is saved here: the caller saves.
    /// </summary>
    public class SeedDB
    {
        private static readonly string[] LanguageNames =
        {
            "English", "Arabic", "Chinese", "Danish", "Dutch", "Finnish", "French", "German", "Greek",
            "Hebrew", "Italian", "Japanese", "Norwegian", "Polish", "Portuguese", "Russian", "Spanish", "Swedish"
        };

        public SeedDB(ValrelioContext context)
        {
            foreach (var name in LanguageNames)
            {
                context.Languages.Add(new Language
                {
                    Name = name,
                    IsDefault = name == "English",
                    IsRightToLeft = name == "Arabic" || name == "Hebrew"
                });
            }

            var tbi = new Diagnosis(1, Diagnosis.TBI);
            var subNames = new[]
            {
                Diagnosis.MildNormal, Diagnosis.MildAbnormal, Diagnosis.ModerateNormal, Diagnosis.ModerateAbnormal,
                Diagnosis.SevereNormal, Diagnosis.SevereAbnormal, Diagnosis.InsufficientMild,
                Diagnosis.InsufficientModerateSevere
            };
            for (int i = 0; i < subNames.Length; i++)
            {
                tbi.SubDiagnoses.Add(new SubDiagnosis(i + 2, subNames[i]) { Diagnosis = tbi });
            }
            context.Diagnoses.Add(tbi);

            for (int qNum = 1; qNum <= 20; qNum++)
            {
                var items = new[] { "P", "T", "F", "TF", "DF", "DTF", "B", "XA", "XB" }
                    .Select((kind, i) => new WmtQItem { Item = kind + qNum, MCIndex = (i + qNum) % 9 })
                    .ToArray();
                context.WmtQs.Add(new WmtQ
                {
                    QNum = qNum,
                    Prompt = items[0],
                    Target = items[1],
                    Foil = items[2],
                    TFoil = items[3],
                    DFoil = items[4],
                    DTFoil = items[5],
                    Bizarre = items[6],
                    Extra1 = items[7],
                    Extra2 = items[8],
                    IsPromptLeft = qNum % 2 == 1,
                    IsTargetLeft = qNum % 3 == 0
                });
            }
        }
    }
}

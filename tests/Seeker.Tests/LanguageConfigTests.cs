using Seeker.Configuration;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Seeker.Tests
{
    public class LanguageConfigTests
    {
        [Fact]
        public void SettingCodeRaisesLanguageChangedEvenWhenUnchanged()
        {
            int raised = 0;
            System.EventHandler handler = (s, e) => raised++;
            LanguageConfig.LanguageChanged += handler;
            try
            {
                LanguageConfig.Code = 0;
                LanguageConfig.Code = 0;
                LanguageConfig.Code = 2;
            }
            finally
            {
                LanguageConfig.LanguageChanged -= handler;
                LanguageConfig.Code = 0;
            }
            Assert.Equal(3, raised);
        }

        [Fact]
        public void EveryTextHasThreeTranslations()
        {
            var texts = typeof(LanguageConfig).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.FieldType == typeof(string[])).ToList();
            Assert.NotEmpty(texts);
            foreach (FieldInfo field in texts)
            {
                string[] value = (string[])field.GetValue(null);
                Assert.True(value.Length == 3 && value.All(t => !string.IsNullOrEmpty(t)), field.Name);
            }
        }
    }
}

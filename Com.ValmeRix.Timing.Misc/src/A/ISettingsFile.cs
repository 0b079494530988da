/*
 * Load and Read overloads take an optional filename, Load also an ignoreRestoreError flag;
 * XmlSettingsFile implements it.
 */
namespace A
{
	public interface ISettingsFile
	{
		void Load();

		void Load(bool ignoreRestoreError);

		void Load(string filename);

		void Load(string filename, bool ignoreRestoreError);

		void Save();

		void Save(string filename);

		void Read();

		void Read(string filename);
	}
}

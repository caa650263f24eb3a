// Stand-in for the Maestro touch-panel program's types (Maestro is a host program: it creates
// MaestroDataModel and hands it its EditBuildEngine). Plain interfaces and classes in the
// CaliperLifeSciences namespaces, with the members the library calls, so that a host can build an
// application in memory: engine, working application, programs and their instructions, parameter
// pools, layouts of deck locators, consumables and accessories. CMaestroDBPersist stands in for the
// application database (a Windows database file): it keeps what its host stores in it.
using System;
using System.Collections.Generic;
using System.Linq;
using CaliperLifeSciences.Maestro.DeckLocatorParam;
using CaliperLifeSciences.Maestro.MaestroPersistInterfaces;
using CaliperLifeSciences.Maestro.MaestroProjectInterfaces;
using CaliperLifeSciences.Shared.Consumables;
using CaliperLifeSciences.Shared.VariablesInterfaces;

namespace CaliperLifeSciences.Maestro.ICPInterfaces
{
	public enum enumStartupOptions { eNormal }

	public enum UIRequests { ReqDisableHamburgerMenu, ReqCloseActiveApp }

	public delegate void OperatorRequestDelegate(UIRequests request);

	public delegate void UIRequestOpenApplicationByName(string appName);

	/// <summary>
	/// The instrument control server.
	/// </summary>
	public interface IICP
	{
		void Shutdown();
	}

	public interface IEditBuildEngine
	{
		IProgrammingProject WorkingApplication { get; }
		bool TypeIsZephyr { get; }
		IEnumerable<string> ExternalInstruments { get; }
		IICP theICP { get; }
		clsConsumable GetConsumableForConsumableID(ref string id);
		clsAccessory GetAccessoryForAccessoryID(ref string id);
	}

	public class ICP : IICP
	{
		public bool ShutdownRequested { get; private set; }

		public void Shutdown()
		{
			ShutdownRequested = true;
		}
	}

	public class EditBuildEngine : IEditBuildEngine
	{
		public EditBuildEngine()
		{
			Consumables = new List<clsConsumable>();
			Accessories = new List<clsAccessory>();
			theICP = new ICP();
		}

		public IProgrammingProject WorkingApplication { get; set; }
		public bool TypeIsZephyr { get; set; }
		public IEnumerable<string> ExternalInstruments { get; set; }
		public IICP theICP { get; set; }
		public List<clsConsumable> Consumables { get; private set; }
		public List<clsAccessory> Accessories { get; private set; }

		public clsConsumable GetConsumableForConsumableID(ref string id)
		{
			string consumableID = id;
			return Consumables.FirstOrDefault(c => c.ConsumableID == consumableID);
		}

		public clsAccessory GetAccessoryForAccessoryID(ref string id)
		{
			string accessoryID = id;
			return Accessories.FirstOrDefault(a => a.AccessoryID == accessoryID);
		}
	}
}

namespace CaliperLifeSciences.Shared.GeneralInterfaces
{
	public interface IGPersistObject
	{
	}
}

namespace CaliperLifeSciences.Maestro.MaestroProjectInterfaces
{
	public enum enumKindOfInstruction { eControlInstr }

	public interface IVariablesPool
	{
		string ID { get; }
		List<IVVariable> GetAllVariables();
	}

	public interface IProgrammingProject
	{
		string StartupMethod { get; }
		string FullPath { get; }
		List<IVariablesPool> GetLayouts();
		IProgram GetProgramWithID(string id);
		List<IProgramVariable> GetPrograms();
	}

	public interface IProgram
	{
		bool HideParametersDialog { get; }
		IVariablesPool TheParameters { get; }
		string Designation { get; }
		int InstructionsCount { get; }
		string CustomProperty { get; }
		string layoutID { get; }
		IProgramInstruction InstructionAt(int index);
	}

	public interface IProgramVariable
	{
		IProgram Program { get; }
	}

	public interface IControlInstruction
	{
	}

	public interface ICtrlInstrCallProgram : IControlInstruction
	{
		string ProgramName { get; }
	}

	public interface IProgramInstruction
	{
		enumKindOfInstruction KindOfInstruction { get; }
		IControlInstruction ControlInstruction { get; }
		string LineTag { get; }
	}

	public interface ILabwareModel
	{
		string LabwareInstanceName { get; }
		string LabwareID { get; }
		string LabwareName { get; }
		string LabwareImageFileName { get; }
		string LabwareDeckImageFileName { get; }
		string LabwareFileName { get; }
		string SupportFileName { get; }
		string SupportName { get; }
		string SupportInstanceName { get; }
		string Position { get; }
		string StorageLocation { get; }
		string PartNumber { get; }
		string Vendor { get; }
		string EndOfProtocolAction { get; }
		string Note { get; }
		int NumPositions { get; }
		int Rotation { get; }
		double X { get; }
		double Y { get; }
		double Z { get; }
		double Width { get; }
		double Length { get; }
		double Height { get; }
		double SupportedLabwareHeight { get; }
		bool OnDeckAtStartOfProtocol { get; }
	}

	public class ProgrammingProject : IProgrammingProject
	{
		public ProgrammingProject()
		{
			Programs = new List<Program>();
			Layouts = new List<VariablesPool>();
		}

		public string StartupMethod { get; set; }
		public string FullPath { get; set; }
		public List<Program> Programs { get; private set; }
		public List<VariablesPool> Layouts { get; private set; }

		public List<IVariablesPool> GetLayouts()
		{
			return Layouts.Cast<IVariablesPool>().ToList();
		}

		public IProgram GetProgramWithID(string id)
		{
			return Programs.FirstOrDefault(p => p.ID == id);
		}

		public List<IProgramVariable> GetPrograms()
		{
			return Programs.Cast<IProgramVariable>().ToList();
		}
	}

	public class Program : IProgram, IProgramVariable
	{
		public Program()
		{
			Instructions = new List<ProgramInstruction>();
		}

		public string ID { get; set; }
		public string Designation { get; set; }
		public bool HideParametersDialog { get; set; }
		public IVariablesPool TheParameters { get; set; }
		public string CustomProperty { get; set; }
		public string layoutID { get; set; }
		public List<ProgramInstruction> Instructions { get; private set; }

		public int InstructionsCount
		{
			get { return Instructions.Count; }
		}

		IProgram IProgramVariable.Program
		{
			get { return this; }
		}

		public IProgramInstruction InstructionAt(int index)
		{
			return Instructions[index];
		}
	}

	public class ProgramInstruction : IProgramInstruction
	{
		public enumKindOfInstruction KindOfInstruction { get; set; }
		public IControlInstruction ControlInstruction { get; set; }
		public string LineTag { get; set; }
	}

	public class CallProgramInstruction : ICtrlInstrCallProgram
	{
		public string ProgramName { get; set; }
	}

	/// <summary>
	/// A parameter pool or a layout, whose variables are then deck locators.
	/// </summary>
	public class VariablesPool : IVariablesPool, IVVariablesPool
	{
		public VariablesPool()
		{
			Variables = new List<IVVariable>();
		}

		public string ID { get; set; }
		public List<IVVariable> Variables { get; private set; }

		public List<IVVariable> GetAllVariables()
		{
			return new List<IVVariable>(Variables);
		}
	}
}

namespace CaliperLifeSciences.Maestro.MaestroPersistInterfaces
{
	public enum enumDBType { dbtLocalMSAccess }

	public enum enumObjectType { eLocalApp }

	public interface IMaestroDBPersist
	{
		List<IMaestroDBFolder> GetFolders(enumObjectType objectType);
		List<IMaestroDBObject> GetDBObjects(enumObjectType objectType);
	}

	public interface IMaestroDBFolder
	{
		int FolderID { get; }
		string FolderName { get; }
	}

	public interface IMaestroDBObject
	{
		int ParentFolderID { get; }
		string ID { get; }
		string FullPath { get; }
		string Description { get; }
	}

	public class MaestroDBFolder : IMaestroDBFolder
	{
		public enumObjectType ObjectType { get; set; }
		public int FolderID { get; set; }
		public string FolderName { get; set; }
	}

	public class MaestroDBObject : IMaestroDBObject
	{
		public enumObjectType ObjectType { get; set; }
		public int ParentFolderID { get; set; }
		public string ID { get; set; }
		public string FullPath { get; set; }
		public string Description { get; set; }
	}
}

namespace CaliperLifeSciences.Maestro.MaestroPersist
{
	/// <summary>
	/// The application database of its type: one store a type, shared by every instance, as one
	/// database file is.
	/// </summary>
	public class CMaestroDBPersist : IMaestroDBPersist
	{
		private static readonly Dictionary<enumDBType, List<object>> s_databases = new Dictionary<enumDBType, List<object>>();
		private readonly List<object> m_records;

		public CMaestroDBPersist(enumDBType dbType)
		{
			lock (s_databases)
			{
				if (!s_databases.TryGetValue(dbType, out m_records))
				{
					m_records = s_databases[dbType] = new List<object>();
				}
			}
		}

		public void Store(MaestroDBFolder folder)
		{
			lock (m_records) m_records.Add(folder);
		}

		public void Store(MaestroDBObject application)
		{
			lock (m_records) m_records.Add(application);
		}

		public void Clear()
		{
			lock (m_records) m_records.Clear();
		}

		public List<IMaestroDBFolder> GetFolders(enumObjectType objectType)
		{
			lock (m_records) return m_records.OfType<MaestroDBFolder>().Where(f => f.ObjectType == objectType).Cast<IMaestroDBFolder>().ToList();
		}

		public List<IMaestroDBObject> GetDBObjects(enumObjectType objectType)
		{
			lock (m_records) return m_records.OfType<MaestroDBObject>().Where(o => o.ObjectType == objectType).Cast<IMaestroDBObject>().ToList();
		}
	}
}

namespace CaliperLifeSciences.Maestro.DeckLocatorParam
{
	public enum enumDeckLocMaterialType { eConsumable, eAccessory }

	public interface IDeckLocatorPosition
	{
		string LocatorDesignation { get; }
	}

	public interface IVDeckLocatorVariable
	{
		IDeckLocatorMaterial Value { get; }
	}

	public interface IDeckLocatorMaterial
	{
		string Designation { get; }
		string IDAccOrConsSaved { get; }
		enumDeckLocMaterialType eAccOrConsTypeSaved { get; }
		clsConsumable Consumable { get; set; }
		clsAccessory Accessory { get; set; }
	}

	/// <summary>
	/// A deck position of a layout (its designation, e.g. "B3" or "TwisterII1:tag3") and what it holds.
	/// </summary>
	public class DeckLocatorVariable : Variable, IVDeckLocatorVariable, IDeckLocatorPosition
	{
		public IDeckLocatorMaterial Value { get; set; }

		public string LocatorDesignation
		{
			get { return Designation; }
		}
	}

	public class DeckLocatorMaterial : IDeckLocatorMaterial
	{
		public string Designation { get; set; }
		public string IDAccOrConsSaved { get; set; }
		public enumDeckLocMaterialType eAccOrConsTypeSaved { get; set; }
		public clsConsumable Consumable { get; set; }
		public clsAccessory Accessory { get; set; }
	}
}

namespace CaliperLifeSciences.Shared.Consumables
{
	public enum enumConsumableCategory { LabWare, Tips }

	public enum enumAccessoryType { eAccessory_Adapter }

	public class clsConsumable
	{
		public string ConsumableID { get; set; }
		public string ConsumableName { get; set; }
		public string ConsumableDescription { get; set; }
		public string Category { get; set; }
		public string Density { get; set; }

		/// <summary>
		/// The Category text as its enum value.
		/// </summary>
		public enumConsumableCategory GetCategoryAsEnum()
		{
			return (enumConsumableCategory)Enum.Parse(typeof(enumConsumableCategory), Category, true);
		}
	}

	public class clsAccessory
	{
		public string AccessoryID { get; set; }
		public string AccessoryName { get; set; }
		public string AccessoryDescription { get; set; }
		public enumAccessoryType AccessoryType { get; set; }
	}
}

namespace CaliperLifeSciences.Shared.VariablesInterfaces
{
	public interface IVVariable
	{
		string PoolDesignation { get; }
		string Designation { get; }
		string ValueImage { get; }
		string Description { get; }
	}

	public interface IVVariablesPool
	{
		List<IVVariable> GetAllVariables();
	}

	public interface IStringVariable : IVVariable
	{
	}

	public interface ISingleVariable : IVVariable
	{
	}

	public interface IBooleanVariable : IVVariable
	{
	}

	public interface ITimeVariable : IVVariable
	{
	}

	public abstract class Variable : IVVariable
	{
		public string PoolDesignation { get; set; }
		public string Designation { get; set; }
		public string ValueImage { get; set; }
		public string Description { get; set; }
	}

	public class StringVariable : Variable, IStringVariable
	{
	}

	public class SingleVariable : Variable, ISingleVariable
	{
	}

	public class BooleanVariable : Variable, IBooleanVariable
	{
	}

	public class TimeVariable : Variable, ITimeVariable
	{
	}
}

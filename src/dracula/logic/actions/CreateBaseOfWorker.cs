using b;
using D;
using e;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.serialization;
using ni.utils.str;

namespace dracula.logic.actions
{
	/// <summary>
	/// Makes a base for the workers of a role and puts that many workers in it: a new object of
	/// the descriptor given, at the entity's place, or else the entity itself, leaving and
	/// coming back at its dot.
	/// </summary>
	public class CreateBaseOfWorker : ActionBase
	{
		private Str myDescriptor;
		private Str myRole;
		private Str myDot;
		private int myAmount;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myDescriptor = json.getStr("descriptor");
			myRole = Str.create(json.getString("role", SystemStrings.str_worker.String));
			myDot = json.getStr("dot");
			myAmount = (int)json.getFloat("amount", 1);
		}

		public override ActionBase createInstance()
		{
			return new CreateBaseOfWorker();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (checkAllConditions(entity))
			{
				if (!Str.isNullOrEmpty(myDescriptor))
				{
					Entity workerBase = EELevelObject.createEntityForDescriptor(myDescriptor);
					workerBase.getComponent<MeshComponent>(MeshComponent.index).setPosition(entity.getComponent<MeshComponent>(MeshComponent.index).getPosition());
				}
				else
				{
					WorkerBaseFeature workerBase = new WorkerBaseFeature();
					workerBase.myRole = myRole;
					workerBase.myDot = myDot;
					workerBase.onBind(entity);
				}
				UnitWorkQueue.registerWorkersAmount(myRole, myAmount);
			}
			complete();
		}
	}
}

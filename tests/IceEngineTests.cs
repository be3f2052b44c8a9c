/*
 * Exercises the shared Facade.Instance singleton through its three registries: mediators that list
 * the notification names they want, commands mapped from a notification name to a type, and
 * proxies looked up by an integer name. Each test registers something, sends notifications, checks
 * what was heard or counted, then removes what it added. That cleanup matters because the same
 * singleton carries over into later tests.
 */
using System.Collections.Generic;
using IceEngine.Interfaces;
using IceEngine.Patterns;
using Xunit;

// 第 25 项：IceEngine 的通知、命令、代理，经 Facade.Instance
public class IceEngineTests
{
	const int HEARD = 901, OTHER = 902, CMD = 903;

	class Listener : Mediator
	{
		public List<int> heard = new List<int>();
		public bool removeSelf;
		public Listener(int name) : base(name) { }
		public override IList<int> ListNotificationInterests() { return new List<int> { HEARD }; }
		public override void HandleNotification(INotification note)
		{
			heard.Add(note.Name);
			// Removing itself inside its own handler is the case the first test checks: the other
			// mediator must still get this same notification.
			if (removeSelf) Facade.Instance.RemoveMediator(MediatorName);
		}
		public override void OnRegister() { Facade.Instance.SendNotification(HEARD); }
	}

	class Counting : SimpleCommand
	{
		public static int runs;
		/// <summary>
		/// Body is unboxed as int, so every send to CMD must carry an int body. runs is static, so
		/// the test resets it first.
		/// </summary>
		public override void Execute(INotification note) { runs += (int)note.Body; }
	}

	[Fact]
	public void MediatorsHearOnlyTheirInterestsAndMayLeaveWhileHandling()
	{
		IFacade facade = Facade.Instance;
		Listener a = new Listener(911), b = new Listener(912);
		facade.RegisterMediator(a);              // 先登记兴趣再 OnRegister：自己发的也能听到
		Assert.Equal(new[] { HEARD }, a.heard);
		facade.RegisterMediator(b);
		// b's OnRegister also sends HEARD, and a hears it, so the count is 2.
		Assert.Equal(2, a.heard.Count);
		a.removeSelf = true;
		facade.SendNotification(OTHER);
		facade.SendNotification(HEARD, 1);       // a 处理时移除自己，b 仍然收到
		Assert.Equal(3, a.heard.Count);
		Assert.Equal(2, b.heard.Count);
		Assert.False(facade.HasMediator(911));
		facade.SendNotification(HEARD);
		// a stays at 3 because it is no longer registered. b reaches 3.
		Assert.Equal(3, a.heard.Count);
		Assert.Equal(3, b.heard.Count);
		Assert.Same(b, facade.RemoveMediator(912));
		Assert.Null(facade.RetrieveMediator(912));
	}

	[Fact]
	public void CommandsRunForTheirNotificationUntilRemoved()
	{
		IFacade facade = Facade.Instance;
		Counting.runs = 0;
		facade.RegisterCommand(CMD, typeof(Counting));
		facade.SendNotification(CMD, 2);
		facade.SendNotification(CMD, 3);
		Assert.Equal(5, Counting.runs);
		facade.RemoveCommand(CMD);
		Assert.False(facade.HasCommand(CMD));
		facade.SendNotification(CMD, 7);
		Assert.Equal(5, Counting.runs);
	}

	[Fact]
	public void ProxiesRegisterAreFoundAndRemoved()
	{
		IFacade facade = Facade.Instance;
		Proxy p = new Proxy(921, "data");
		facade.RegisterProxy(p);
		Assert.True(facade.HasProxy(921));
		Assert.Same(p, facade.RetrieveProxy(921));
		Assert.Same(p, facade.RemoveProxy(921));
		Assert.False(facade.HasProxy(921));
		Assert.Null(facade.RetrieveProxy(921));
	}
}

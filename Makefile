# Builds BrileMex.exe from src/ and runs the NUnit tests under a virtual X display.
MCS = mcs -nowarn:618
PKGS = -pkg:gtk-sharp-2.0 -pkg:db4o
SOURCES = $(wildcard src/*.cs src/Stetic/*.cs)
TESTS = $(wildcard tests/*.cs)

all: BrileMex.exe

BrileMex.exe: $(SOURCES)
	$(MCS) -debug -target:winexe -out:$@ $(PKGS) $(SOURCES)

BrileMex.Tests.dll: BrileMex.exe $(TESTS)
	$(MCS) -debug -target:library -out:$@ $(PKGS) -pkg:nunit -r:BrileMex.exe $(TESTS)

test: BrileMex.Tests.dll
	xvfb-run -a nunit-console -nologo -noshadow BrileMex.Tests.dll

run: BrileMex.exe
	mono BrileMex.exe

clean:
	rm -f BrileMex.exe BrileMex.exe.mdb BrileMex.Tests.dll BrileMex.Tests.dll.mdb TestResult.xml

.PHONY: all test run clean

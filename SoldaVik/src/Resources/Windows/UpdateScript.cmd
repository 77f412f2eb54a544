@echo off
rem Update script of the BridaNia Updater, written to a temporary file and started by it
rem (WinUpdaterManager). It waits for the updater to exit, moves the current component aside,
rem moves the extracted one in its place (moving the old one back on failure), removes the sandbox
rem and reports the result with the updater's telemetry switch (-t).
rem   %1 sandbox folder          %2 where the current component is moved to
rem   %3 component root folder   %4 the extracted new component
rem   %5 seconds to wait for the updater to exit   %6 updater process id   %7 updater executable
rem   %8 major version   %9 channel   then the installer id and the update id
setlocal
set "SANDBOX=%~1"
set "OLD=%~2"
set "ROOT=%~3"
set "NEW=%~4"
set "WAITLIMIT=%~5"
set "UPDATERPID=%~6"
set "UPDATER=%~7"
set "MAJOR=%~8"
set "CHANNEL=%~9"
shift
set "INSTALLERID=%~9"
shift
set "UPDATEID=%~9"

set /a WAITED=0
:wait
tasklist /FI "PID eq %UPDATERPID%" 2>nul | find "%UPDATERPID%" >nul || goto swap
if %WAITED% GEQ %WAITLIMIT% (
    set "CODE=1"
    set "MSG=The updater did not exit in time."
    goto report
)
timeout /t 1 /nobreak >nul
set /a WAITED+=1
goto wait

:swap
if exist "%OLD%" rmdir /s /q "%OLD%"
move "%ROOT%" "%OLD%" >nul 2>&1 || (
    set "CODE=2"
    set "MSG=The current component could not be moved aside."
    goto report
)
move "%NEW%" "%ROOT%" >nul 2>&1 || (
    move "%OLD%" "%ROOT%" >nul 2>&1
    set "CODE=3"
    set "MSG=The new component could not be moved in place."
    goto report
)
rmdir /s /q "%SANDBOX%" >nul 2>&1
"%UPDATER%" -t "%MAJOR%" "%CHANNEL%" "%INSTALLERID%" "%UPDATEID%" UpdateSucceeded 0 "The component has been updated."
goto end

:report
"%UPDATER%" -t "%MAJOR%" "%CHANNEL%" "%INSTALLERID%" "%UPDATEID%" UpdateScriptFailed %CODE% "%MSG%"

:end
endlocal
(goto) 2>nul & del "%~f0"
